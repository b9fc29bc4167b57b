/*
 * Accumulates flat <tag>content</tag> elements, each ending with a NUL character, until Reset
 * empties the buffer.
 */
using System.Text;

namespace BelmeTix
{
  public class RxXMLStringBuilder
  {
    StringBuilder mString = new StringBuilder();
    public RxXMLStringBuilder()
    {
    }

    public void Reset()
    {
      mString.Length = 0;
    }

    public void Add(string pTagStr, string pContentStr)
    {
      // Only the content is escaped; the tag name goes in as given.
      mString.AppendFormat("<{0}>{1}</{0}>\0", pTagStr, System.Security.SecurityElement.Escape(pContentStr));
    }

    public override string ToString()
    {
      return mString.ToString();
    }
  }
}
