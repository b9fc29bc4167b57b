using System.Xml.Serialization;
using System.Collections.Generic;

namespace BelmeTix
{
	/// <summary>
	/// Xml language texts.
	/// </summary>
	[XmlRootAttribute("LangTextPair")]
	public class LangTextPair
	{
		/// <summary>
		/// Name and Value serialize as XML attributes of each LangTextPair element.
		/// </summary>
		[XmlAttributeAttribute]
		public string Name;
		[XmlAttributeAttribute]
		public string Value;
	}

	/// <summary>
	/// Xml language text container.
	/// </summary>
	[XmlRootAttribute("XMLLangTexts")]
	public class LangTextContainer
	{
		/// <summary>
		/// This serializes as a &lt;List&gt; element holding &lt;LangTextPair&gt; items.
		/// </summary>
		[XmlArrayAttribute("List")]
		[XmlArrayItemAttribute("LangTextPair")]
		public List<LangTextPair> Wordlists;
	}
}
