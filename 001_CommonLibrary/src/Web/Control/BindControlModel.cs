/*
 * Holds a bind string together with a Hashtable of attributes. addAttributes uses Hashtable.Add,
 * so adding a key that already exists throws ArgumentException.
 */
using System.Collections;


namespace CommonLibrary.Web.Control
{
    internal class BindControlModel
    {
        private string _bind = "";
        private Hashtable _attributes = new Hashtable();

        public string bind
        {
            get { return _bind; }
            set { _bind = value; }
        }

        public Hashtable attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        public void addAttributes(string key, string value)
        {
            _attributes.Add(key, value);
        }
    }
}
