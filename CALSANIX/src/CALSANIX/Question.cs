using System.Collections.Generic;

namespace CALSANIX
{
    /// <summary>A question shown in the info panel, answered by one of its actions' buttons.</summary>
    public class Question
    {
        public string Text;
        public List<QuestionAction> actions = new List<QuestionAction>();

        public Question(string text)
        {
            Text = text;
        }
    }

    public class QuestionAction
    {
        public string Text;
        /// <summary>Client script run by the answer's button before the page is posted.</summary>
        public string Command;

        public QuestionAction(string text, string command)
        {
            Text = text;
            Command = command;
        }
    }

    /// <summary>How a rendered file reaches the user; Managed keeps it in the session's repository.</summary>
    public enum DownloadModes
    {
        Managed
    }
}
