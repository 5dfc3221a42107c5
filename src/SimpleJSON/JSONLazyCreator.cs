namespace SimpleJSON
{
    /// <summary>
    /// Stand-in returned for a missing item. It reads as "" (AsInt 0) and equals null; the first
    /// write through it creates a JSONClass or JSONArray and puts that into the parent.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;
        private JSONNode m_Created;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
            m_Key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        /// <summary>
        /// Stores aNew in the parent on the first write (under the key, or appended when there is
        /// none) and returns the node that later writes go to.
        /// </summary>
        private JSONNode Create(JSONNode aNew)
        {
            if (ReferenceEquals(m_Created, null))
            {
                m_Created = aNew;
                if (m_Key == null)
                    m_Node.Add(null, aNew);
                else
                    m_Node[m_Key] = aNew;
            }
            return m_Created;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { Create(new JSONArray())[aIndex] = value; }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Create(new JSONClass())[aKey] = value; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            // A null key means "append", as JSONArray does; any other key makes an object.
            if (aKey == null)
                Create(new JSONArray()).Add(aKey, aItem);
            else
                Create(new JSONClass()).Add(aKey, aItem);
        }

        public override string ToString()
        {
            return "";
        }
    }
}
