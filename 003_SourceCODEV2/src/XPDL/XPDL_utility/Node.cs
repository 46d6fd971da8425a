/*
 * Wraps System.Xml elements for the parser and supplies helpers shared by parser and model. A Node
 * may hold no element at all; every reader then returns an empty string or an empty list, which is
 * how BaseElement stands in for missing XPDL elements. Child lookup compares local names only, so
 * namespace prefixes do not matter. XmlTagFilter escapes text for ToXML output, PD_UID pairs a
 * package and process Id, and PDObjectNotFound is the model's not-found exception.
 */
using System.Collections;
using System.Xml;

namespace SYVIZA.WorkFlow.XPDL.Utility
{
	/// <summary>
	/// XPDL 文档中的一个元素。子元素按本地名查找，所以不带命名空间的设计器 XPDL 和
	/// 带 XPDL 1.0 默认命名空间的文档都能读取。
	/// </summary>
	public class Node
	{
		private XmlElement element;

		public Node(XmlElement element)
		{
			this.element = element;
		}

		//属性值，不存在时为 ""
		public string GetAttribute(string name)
		{
			// XmlElement.GetAttribute also returns an empty string for an absent attribute, so
			// both branches agree.
			return element == null ? "" : element.GetAttribute(name);
		}

		public string GetText()
		{
			// InnerText joins all descendant text, so an element with child elements returns their
			// text run together.
			return element == null ? "" : element.InnerText;
		}

		public string GetName()
		{
			return element == null ? "" : element.LocalName;
		}

		public string ToXML()
		{
			return element == null ? "" : element.OuterXml;
		}

		//所有子元素
		public IList GetChildren()
		{
			ArrayList list = new ArrayList();
			if (element != null)
			{
				// Text, comment and whitespace nodes are skipped; only elements count.
				foreach (XmlNode child in element.ChildNodes)
				{
					if (child is XmlElement)
						list.Add(new Node((XmlElement)child));
				}
			}
			return list;
		}

		//指定名称的子元素，没有时为 null
		public Node GetChild(string name)
		{
			IList list = this.GetChildren(name);
			// Returns the first match in document order.
			return list.Count == 0 ? null : (Node)list[0];
		}

		public IList GetChildren(string name)
		{
			ArrayList list = new ArrayList();
			// Rescans all children on every call; no index is kept.
			foreach (Node child in this.GetChildren())
			{
				if (child.GetName() == name)
					list.Add(child);
			}
			return list;
		}
	}

	/// <summary>
	/// 由 XmlDocument 或 XML 文本生成根元素的 Node
	/// </summary>
	public class NodeFactory
	{
		public static Node CreateNodeFromXmlDocument(XmlDocument doc)
		{
			return new Node(doc.DocumentElement);
		}

		public static Node CreateNodeFromText(string xml)
		{
			XmlDocument doc = new XmlDocument();
			// LoadXml throws XmlException on malformed text.
			doc.LoadXml(xml);
			return CreateNodeFromXmlDocument(doc);
		}
	}

	/// <summary>
	/// 标记字符与转义字符之间的转换
	/// </summary>
	public class XmlTagFilter
	{
		public static string toEsc(string text)
		{
			// The ampersand is replaced first so the entities added afterwards are not escaped
			// again; for example, a<b&c becomes a&lt;b&amp;c.
			return text == null ? "" : text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
		}

		public static string toNormal(string text)
		{
			// Reverses toEsc with the ampersand last, so &amp;lt; becomes &lt; and not <.
			return text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&amp;", "&");
		}
	}

	/// <summary>
	/// 子流程的标识：包和流程
	/// </summary>
	public class PD_UID
	{
		private string packageID;
		private string processID;

		public PD_UID(string packageID, string processID)
		{
			this.packageID = packageID;
			this.processID = processID;
		}

		public string PackageID
		{
			get
			{
				return packageID;
			}
		}

		public string ProcessID
		{
			get
			{
				return processID;
			}
		}
	}

	/// <summary>
	/// 流程定义模型中找不到对象
	/// </summary>
	public class PDObjectNotFound : System.Exception
	{
		public PDObjectNotFound(string message) : base(message)
		{
		}
	}
}
