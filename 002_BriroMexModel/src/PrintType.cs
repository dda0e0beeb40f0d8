/*
 * Holds a success text and a list of dictionary entries, each with description, id and message
 * fields; the list is null until assigned and nothing is validated.
 */
using System.Collections.Generic;

namespace BriroMexModel
{
    public class PrintType
    {
        private string _success;
        public string success
        {
            get { return _success; }
            set { _success = value; }
        }
        public List<commDictionarie> commDictionaries { get; set; }
        public class commDictionarie
        {
            public string description { get; set; }
            public string id { get; set; }
            public string messageContent { get; set; }
            public string messageID { get; set; }
        }

    }
}
