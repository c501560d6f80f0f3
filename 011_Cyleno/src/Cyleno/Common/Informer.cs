/*
 * Shows user-facing messages and remembered yes/no questions. Every Message, Warning, Error and
 * Exception overload narrows down to Info, which shows a modal OK box with an icon chosen by
 * severity. Exception also writes the exception to Log before showing it. AskYesNo keeps each
 * question as a settings string of the form "askNow;askAgainDefault;lastAnswer|question". It shows
 * YesNoQuestionForm only while askNow is set, otherwise it returns the stored answer, and it
 * writes the record back on every call.
 */
using System;
using System.Windows.Forms;
using System.Configuration;
using Cyleno.Common.UI;
using Cyleno.Common.UI.Internals;

namespace Cyleno.Common
{
	public class Informer
	{
		#region Messages popups & real-time logging
		public static void Message(string text)
		{
			Message(text, null);
		}

		public static void Message(string text, string desc)
		{
			Message(text, desc, null);
		}

		public static void Message(string text, string desc, string caption)
		{
			Info(Severity.Message, text, desc, caption);
		}

		public static void Warning(string text)
		{
			Warning(text, null);
		}

		public static void Warning(string text, string desc)
		{
			Warning(text, desc, null);
		}

		public static void Warning(string text, string desc, string caption)
		{
			Info(Severity.Warning, text, desc, caption);
		}

		public static void Error(string text)
		{
			Error(text, null);
		}

		public static void Error(string text, string desc)
		{
			Error(text, desc, null);
		}

		public static void Error(string text, string desc, string caption)
		{
			Info(Severity.Error, text, desc, caption);
		}

		public static void Exception(Exception exc)
		{
			// The exception's own message becomes the visible text.
			Exception(exc, exc.Message);
		}

		public static void Exception(Exception exc, string text)
		{
			Exception(exc, text, null);
		}

		public static void Exception(Exception exc, string text, string caption)
		{
			Log.Exception(exc);
			// The description is empty, so the box shows only the text, and the exception details
			// go to the log alone.
			Info(Severity.Error, text, string.Empty, caption);
		}

		public static void FormatMessage(string text, params object[] args)
		{
			// Braces in the text are format items, so literal braces must be doubled.
			Message(string.Format(text, args));
		}

		public static void FormatWarning(string text, params object[] args)
		{
			Warning(string.Format(text, args));
		}

		public static void FormatError(string text, params object[] args)
		{
			Error(string.Format(text, args));
		}

		public static void FormatException(Exception exc, string text, params object[] args)
		{
			Exception(exc, string.Format(text, args));
		}
		#endregion

		#region Ask question
		public static Answer AskYesNo(SettingsBase settings, string questionName)
		{
			return AskYesNo(settings, questionName, QuestionFormSettings.Default);
		}

		public static Answer AskYesNo(SettingsBase settings, string questionName, string caption)
		{
			QuestionFormSettings formSettings = QuestionFormSettings.Default;
			formSettings.Caption = caption;

			return AskYesNo(settings, questionName, formSettings);
		}

		public static Answer AskYesNo(SettingsBase settings, string questionName, QuestionFormSettings formSettings)
		{
			if (settings == null) throw new ArgumentNullException("settings");
			if (questionName == null) throw new ArgumentNullException("questionName");

			// The setting must hold a record that QuestionInfo can parse, otherwise an
			// ArgumentException is thrown before any dialog appears.
			QuestionInfo questionInfo = new QuestionInfo((string)settings[questionName]);
			// Stays No if the dialog closes with any result other than Yes or No, and in that case
			// the record is written back unchanged.
			Answer ret = Answer.No;

			if (!questionInfo.AskNow)
				ret = questionInfo.LastAnswer;
			else
			{
				using (YesNoQuestionForm form = new YesNoQuestionForm(formSettings, questionInfo.Question, questionInfo.AskAgainByDefault))
				{
					DialogResult result = form.ShowDialog();
					if (result == DialogResult.Yes)
					{
						ret = Answer.Yes;
						// Ticking "do not show again" clears AskNow, so later calls return this
						// answer without a dialog.
						questionInfo.AskNow = !form.DoNotShowDialogAgain;
						questionInfo.LastAnswer = ret;
					}
					else if (result == DialogResult.No)
					{
						ret = Answer.No;
						questionInfo.AskNow = !form.DoNotShowDialogAgain;
						questionInfo.LastAnswer = ret;
					}
				}
			}

			// This only assigns the setting value; nothing here calls Save on the settings.
			settings[questionName] = questionInfo.ToString();
			return ret;
		}
		#endregion

		#region Private helpers

		private static void Info(Severity sev, string text, string desc, string caption)
		{
			// With text "Copy failed" and desc "Disk full" the box shows "Copy failed", a blank
			// line, then "Disk full".
			string msg = string.IsNullOrEmpty(desc) ? text : string.Format("{1}{0}{0}{2}", Environment.NewLine, text, desc);

			MessageBoxIcon icon = MessageBoxIcon.None;

			// Any other severity keeps MessageBoxIcon.None.
			switch (sev)
			{
				case Severity.Message:
					icon = MessageBoxIcon.Information;
					break;
				case Severity.Warning:
					icon = MessageBoxIcon.Warning;
					break;
				case Severity.Error:
					icon = MessageBoxIcon.Exclamation;
					break;
			}

			// A null caption falls back to Application.ProductName, but an empty caption is used
			// as given.
			MessageBox.Show(msg, caption == null ? Application.ProductName : caption, MessageBoxButtons.OK, icon);
		}
		#endregion

		#region Internal helpers
		/// <summary>
		/// Parses and rebuilds the stored record. For example "1;0;Yes|Overwrite file?" gives
		/// AskNow true, AskAgainByDefault false, LastAnswer Yes and Question "Overwrite file?".
		/// </summary>
		private class QuestionInfo
		{
			public readonly string Question;
			public readonly bool AskAgainByDefault;
			public bool AskNow;
			public Answer LastAnswer;

			public QuestionInfo(string questionInfo)
			{
				// Exactly two '|' parts are required, so question text that itself contains '|' is
				// rejected.
				string[] parts = questionInfo.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length != 2)
					throw new ArgumentException("Format of 'questionInfo' is not valid");

				// Empty fields are dropped before counting, so "1;;Yes" has two fields and is
				// rejected.
				string[] fields = parts[0].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length != 3)
					throw new ArgumentException("Format of 'questionInfo' is not valid");

				AskNow = StringHelper.TreatAsBool(fields[0]);
				AskAgainByDefault = StringHelper.TreatAsBool(fields[1]);
				// The match is case-insensitive, so "yes" is accepted, and an unknown name throws
				// ArgumentException.
				LastAnswer = (Answer)Enum.Parse(typeof(Answer), fields[2], true);
				Question = parts[1].Trim();
			}

			public override string ToString()
			{
				// Booleans are written as "1" or "0", which TreatAsBool reads back, so a parsed
				// record round-trips unchanged.
				return string.Format("{0};{1};{2}|{3}", AskNow ? "1" : "0", AskAgainByDefault ? "1" : "0", LastAnswer.ToString(), Question);
			}
		}
		#endregion
	}
}
