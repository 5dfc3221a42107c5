/*
 * A JSON array node backed by a list. Reads at an out-of-range index return a JSONLazyCreator
 * placeholder bound to this array instead of throwing, and writes at such an index append. String
 * keys never find an element: reading by key gives a placeholder, while writing or adding by key
 * appends and ignores the key. The array can be rendered as compact or indented text, or written
 * in a tagged binary form.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Negative or too-large indices produce the placeholder.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // Any out-of-range index appends; for example, setting a[10] on a two-element
                // array puts the value at index 2.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            // Returns null and leaves the list unchanged when the index is out of range.
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode removed = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return removed;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            // Returns aNode whether or not it was in the list.
            m_List.Remove(aNode);
            return aNode;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }

        public override string ToString()
        {
            string text = "[ ";
            foreach (JSONNode node in m_List)
            {
                // "[ " is two characters long, so a separator goes before every element except the
                // first, giving "[ 1, 2 ]".
                if (text.Length > 2)
                    text += ", ";
                text += node.ToString();
            }
            text += " ]";
            return text;
        }

        public override string ToString(string aPrefix)
        {
            string text = "[ ";
            foreach (JSONNode node in m_List)
            {
                // Before the first element the text is just "[ " (length 2). After an element is
                // added it always exceeds 3, so commas precede every later element.
                if (text.Length > 3)
                    text += ", ";
                // Each element goes on its own line indented three spaces past aPrefix, and the
                // closing bracket sits on a new line at aPrefix.
                text = text + "\n" + aPrefix + "   ";
                text += node.ToString(aPrefix + "   ");
            }
            text = text + "\n" + aPrefix + "]";
            return text;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            // Writes the Array tag byte, then the count as a 4-byte int, then each element in order.
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                // Each element writes its own tag and contents, so nested arrays and objects
                // serialize recursively.
                m_List[i].Serialize(aWriter);
            }
        }
    }
}
