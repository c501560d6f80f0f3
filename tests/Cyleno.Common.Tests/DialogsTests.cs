/*
 * Drives WinForms dialogs and controls without a user: the scheduler form, Informer's yes/no
 * question, the cancellable ComboBoxEx and the file-delete confirmation. Modal dialogs are
 * answered by AnswerNextDialog. Its timer finds the open modal form, lets a callback read or set
 * that form's controls, and closes it with the result the callback returns. Tests that open
 * windows share the Windows collection, so xUnit runs them one after another.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cyleno.Common.UI;
using Cyleno.Common.UI.Controls;
using Cyleno.Common.UI.Controls.Scheduler;
using Xunit;

namespace Cyleno.Common.Tests
{
    // Windows need the X display that the test command starts (xvfb-run).
    [Collection("Windows")]
    public class DialogsTests
    {
        [Fact]
        public void SchedulerFormGivesBackThePeriodPickedInItsTable()
        {
            using (SchedulerForm form = new SchedulerForm(new ScheduleInfo()))
            {
                SchedulerCtrl scheduler = form.Controls.OfType<SchedulerCtrl>().Single();
                SchedulerTable table = scheduler.Controls.OfType<SchedulerTable>().Single();
                // Hours 9 to 11, Monday (row 1) to Friday.
                table.SelectRectangle(new Rectangle(9, 1, 3, 5));
                // Choosing a cell type while the rectangle is selected gives the selected cells
                // that type. The asserts expect id 1 and the display name Denied.
                scheduler.CurrentCellType = scheduler.CellTypes[1];

                // The Serialize and Deserialize round trip checks that the picked period survives
                // the text form as well as the live object.
                ScheduleInfo info = ScheduleInfo.Deserialize(ScheduleInfo.Serialize(form.ScheduleInfo));
                Assert.Equal("Denied", scheduler.CellTypes.FindByID(info.GetIdOfCell(11, DayOfWeek.Monday)).DisplayName);
                Assert.Equal(1, info.GetIdOfCell(9, DayOfWeek.Friday));
                // Sunday is row 0 and Saturday is row 6, both outside rows 1 to 5. Hour 12 is one
                // past the last selected column (9 + 3 - 1 = 11). So all three read 0.
                Assert.Equal(0, info.GetIdOfCell(10, DayOfWeek.Sunday));
                Assert.Equal(0, info.GetIdOfCell(10, DayOfWeek.Saturday));
                Assert.Equal(0, info.GetIdOfCell(12, DayOfWeek.Wednesday));
                // The time checked falls on a Wednesday in hour 10, inside the rectangle, so id 1
                // matches.
                Assert.True(info.CheckOccurrence(new DateTime(2024, 1, 3, 10, 30, 0), 1));
            }
        }

        [Fact]
        public void ScheduleDeserializeTakesEmptyAsAllZeroAndRejectsBadText()
        {
            // Empty text gives 0 in every cell. An unclosed document throws
            // SerializationException, and so does a day with 25 values, one more than the hours in
            // a day.
            Assert.Equal(0, ScheduleInfo.Deserialize("").GetIdOfCell(5, DayOfWeek.Monday));
            Assert.Throws<SerializationException>(() => ScheduleInfo.Deserialize("<scheduler><Monday>"));
            Assert.Throws<SerializationException>(() => ScheduleInfo.Deserialize(
                "<scheduler><Monday>" + string.Join(",", Enumerable.Repeat("1", 25)) + "</Monday></scheduler>"));
        }

        [Fact]
        public void AskYesNoRemembersTheAnswerWhenNotToAskAgain()
        {
            QuestionSettings settings = new QuestionSettings();
            // The stored value has three semicolon-separated fields, then the question text after
            // '|'. After the answer, the test expects the first field to become 0 and the third to
            // become Yes. A value without the '|' part throws ArgumentException.
            settings["Question"] = "1;0;No|Delete old logs?";
            string question = null;
            AnswerNextDialog(form =>
            {
                question = form.Controls["m_lblText"].Text;
                ((CheckBox)form.Controls["m_chkDoNotShow"]).Checked = true;
                return DialogResult.Yes;
            });
            Assert.Equal(Answer.Yes, Informer.AskYesNo(settings, "Question", "Logs"));
            Assert.Equal("Delete old logs?", question);
            Assert.Equal("0;0;Yes|Delete old logs?", settings["Question"]);

            // Asked no more: a dialog shown now would be answered No.
            using (AnswerNextDialog(form => DialogResult.No))
                Assert.Equal(Answer.Yes, Informer.AskYesNo(settings, "Question"));

            settings["Question"] = "1;0;No";
            Assert.Throws<ArgumentException>(() => Informer.AskYesNo(settings, "Question"));
        }

        [Fact]
        public void ComboBoxExKeepsTheOldIndexWhenTheChangeIsCancelled()
        {
            using (Form form = new Form())
            {
                ComboBoxEx combo = new ComboBoxEx();
                combo.Items.AddRange(new object[] { "Excel", "Word", "PDF" });
                form.Controls.Add(combo);
                int changed = 0;
                combo.SelectedIndexChanged += (s, e) => changed++;
                // Only a move to index 2 is cancelled. The second assignment must therefore leave
                // the index at 1, and SelectedIndexChanged fires only once, for the first
                // assignment.
                combo.SelectedIndexChanging += (s, e) => e.Cancel = e.NewIndex == 2;

                combo.SelectedIndex = 1;
                combo.SelectedIndex = 2;

                Assert.Equal(1, combo.SelectedIndex);
                Assert.Equal(1, changed);
            }
        }

        [Fact]
        public void ConfirmFileDeleteAsksUnderItsCaptionAndGivesTheAnswer()
        {
            string caption = null;
            AnswerNextDialog(form =>
            {
                caption = form.Text;
                return DialogResult.Yes;
            });
            // The callback captures the form's caption and answers Yes, so the method should
            // return true.
            Assert.True(CConfirmer.ConfirmFileDelete("a.txt"));
            Assert.Equal("Confirm File Delete", caption);
        }

        // Answers the next modal window; the test fails on its asserts rather than hanging.
        private static Timer AnswerNextDialog(Func<Form, DialogResult> answer)
        {
            // A WinForms timer ticks on the UI message loop. That loop keeps running while a modal
            // ShowDialog is open, so the tick handler can find the dialog and answer it.
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += (s, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                // Ticks that come before a modal form appears do nothing. The first tick that
                // finds one disposes the timer, so only one dialog is answered.
                if (modal == null)
                    return;
                timer.Dispose();
                // Setting DialogResult on a modal form closes it, and ShowDialog returns that
                // value to the code under test.
                modal.DialogResult = answer(modal);
            };
            timer.Start();
            // The timer is returned so that a caller can dispose it in a using block. The second
            // AskYesNo call does this, so no timer is left behind when no dialog appears.
            return timer;
        }

        /// <summary>
        /// Holds the single user-scoped string setting that the test hands to Informer.AskYesNo
        /// under the key Question.
        /// </summary>
        private class QuestionSettings : ApplicationSettingsBase
        {
            [UserScopedSetting]
            public string Question
            {
                get { return (string)this["Question"]; }
                set { this["Question"] = value; }
            }
        }
    }
}
