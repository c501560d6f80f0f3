/*
 * Holds the caption, icon type and per-answer button texts for a question dialog, with the caption
 * starting as the application's product name. Button texts are stored only after they are
 * overridden, and lookups fall back to fixed English labels for the four known answers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cyleno.Common
{
    public class QuestionFormSettings
    {
        /// <summary>
        /// Returns a fresh instance on each read, so changes made to one Default never carry over
        /// to the next.
        /// </summary>
        public static QuestionFormSettings Default
        {
            get { return new QuestionFormSettings(); }
        }
        #region Icon
        MessageBoxIcon m_iconType;

        public MessageBoxIcon IconType
        {
            get { return m_iconType; }
            set { m_iconType = value; }
        }
        #endregion

        #region Caption
        string m_caption;

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }
        #endregion

        #region ButtonsText
        Dictionary<Answer, string> m_buttonsText;

        /// <summary>
        /// The dictionary is created on the first override, and a repeated call for the same answer
        /// replaces the earlier text.
        /// </summary>
        public void ChangeButtonText(Answer answer, string text)
        {
            if (m_buttonsText == null)
                m_buttonsText = new Dictionary<Answer, string>();

            m_buttonsText[answer] = text;
        }

        public string GetButtonText(Answer answer)
        {
            if (m_buttonsText == null || !m_buttonsText.ContainsKey(answer))
                return GetDefaultButtonText(answer);

            return m_buttonsText[answer];
        }

        private string GetDefaultButtonText(Answer answer)
        {
            switch (answer)
            {
                case Answer.Yes : 
                    return "Yes";
                case Answer.No:
                    return "No";
                case Answer.YesToAll: 
                     return "Yes to all";
                case Answer.NoToAll:
                    return "No to all";
                default:
                    // An Answer other than Yes, No, YesToAll and NoToAll that has no override ends
                    // here with an exception.
                    throw new Exception("Unknown answer '" + answer + "'");
            }
        }
        #endregion

        #region Constructor
        private QuestionFormSettings()
        {
            m_caption = Application.ProductName;
        }
        #endregion
    }
}
