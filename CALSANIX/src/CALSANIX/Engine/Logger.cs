/*
 * Collects display messages in the order they are added and renders them as one HTML fragment.
 * Each Message subclass only sets the Format string that its text is placed into. Critical errors
 * get a red highlighted span, errors an h6, and info and warnings a text label. Exceptions are
 * stored as critical errors holding ex.ToString(), so the stack trace appears in the output.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace CALSANIX.Engine
{
    public abstract class Message
    {
 
        public String Msg;
        /// <summary>
        /// A composite format with one placeholder; Msg is passed as the argument, so braces in the
        /// message text need no escaping.
        /// </summary>
        public string Format = "{0}";
        public Message() {
        }
        public Message(String Msg) : this() {
            this.Msg = Msg;
        }
        /// <summary>
        /// A null Msg prints as an empty string, but PrintMessages still adds a line break after
        /// it.
        /// </summary>
        public virtual string Print() {
            if (Msg == null)
                return string.Empty;
            return string.Format(Format, Msg);
        }
    }

    public class CriticalErrorMessage : Message
    {
        public CriticalErrorMessage(String Msg) : base(Msg) {
          
            this.Format = "<span style='background-color: #FF0000'>BŁĄD KRYTYCZNY: {0}</span>";
        }
    }

    public class ErrorMessage : Message
    {
        public ErrorMessage(String Msg)
            : base(Msg) {
            this.Format = "<h6>{0}</h6>";
        }
    }

    public class InfoMessage : Message
    {
        public InfoMessage(String Msg) : base(Msg) {
           
            this.Format = "Informacja: {0}";
        }
    }

   

    public class WarningMessage : Message
    {
        public WarningMessage(string Msg) : base(Msg) {
            this.Format = "Ostrzeżenie: {0}";
        }
    }

    public class Logger
    {
        /// <summary>
        /// Kept in insertion order, and PrintMessages walks it in that order.
        /// </summary>
        public List<Message> messages = new List<Message>();

        public Logger()
        {
        }


        public bool IsEmpty
        {
            get { return messages.Count == 0; }
        }
        
        /// <summary>
        /// A plain string becomes an InfoMessage.
        /// </summary>
        public void AddMessage(string s)
        {
            AddMessage(new InfoMessage(s));
        }

        public void AddErrorMessage(string s) {
            AddMessage(new ErrorMessage(s));
        }

        /// <summary>
        /// Wraps the exception as a CriticalErrorMessage, as AddMessage(Exception) does.
        /// </summary>
        public void AddCriticalError(Exception ex) {
            AddCriticalError(new CriticalErrorMessage(ex.ToString()));
        }

        /// <summary>
        /// Appends the message as given without re-wrapping it, so any Message type may be passed.
        /// </summary>
        public void AddCriticalError(Message m)
        {
            messages.Add(m);
        }

        public void AddMessage(Exception ex) {
            AddMessage(new CriticalErrorMessage(ex.ToString()));
        }

        public void AddMessage(Message m) {
            messages.Add(m);
        }

       

        

        /// <summary>
        /// With no messages this returns "&lt;div&gt;&lt;/div&gt;"; for one info message "x" it
        /// returns "&lt;div&gt;Informacja: x&lt;/br&gt;&lt;/div&gt;".
        /// </summary>
        public string PrintMessages() {
            StringBuilder sb = new StringBuilder();
            sb.Append("<div>");
            foreach (var m in messages) {
                sb.Append(m.Print());
                sb.Append("</br>");
            }
            sb.Append("</div>");
            return sb.ToString();
        }

       

    }
}
