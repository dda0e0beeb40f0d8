/*
 * Holds a reply made of a success text and a list of printer setting records, all plain properties
 * with no behavior; the list is null until assigned.
 */
using System.Collections.Generic;

namespace BriroMexModel
{
    public class PrintSet
    {
        private string _success;
        public string success
        {
            get { return _success; }
            set { _success = value; }
        }
        public List<printSet> printSets { get; set; }

        public class printSet
        {
            public string computerName { get; set; }
            public string createTime { get; set; }
            public string createUser { get; set; }
            public string dictionaryID { get; set; }
            public string id { get; set; }
            public string mac { get; set; }
            public string margins { get; set; }
            /// <summary>
            /// rotate and direction are the only integer members and default to 0 when unset, while
            /// every other member is a string that defaults to null.
            /// </summary>
            public int rotate { get; set; }
            public int direction { get; set; }
            public string printName { get; set; }
            public string updateTime { get; set; }
            public string updateUser { get; set; }
            public string warehouse { get; set; }
        }
    }
}
