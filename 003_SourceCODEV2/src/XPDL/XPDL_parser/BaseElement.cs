/*
 * Gives every XPDL wrapper the same reading rules over a Node. A missing element is replaced by a
 * Node with no XmlElement, so getters return empty text, attributes and lists instead of null.
 * List builds a new ArrayList of wrappers for the named direct children, FindById searches such a
 * list, and ParseEnum turns attribute text into an enum value.
 */
using System;
using System.Collections;
using SYVIZA.WorkFlow.XPDL.Utility;

namespace SYVIZA.WorkFlow.XPDLParser.Elements
{
	/// <summary>
	/// XPDL 元素的基类：包装一个 Node，从中读取子元素、属性和文本。
	/// 缺少的子元素按空元素读取（属性为 ""，列表为空）。
	/// </summary>
	public abstract class BaseElement
	{
		protected delegate object CreateElement(Node node);

		protected Node node;

		protected BaseElement(Node node)
		{
			// A null node becomes an empty one, so subclasses can dereference this.node without
			// checks.
			this.node = node == null ? new Node(null) : node;
		}

		protected Node Child(string name)
		{
			Node child = this.node.GetChild(name);
			// Only the first child with that local name is used.
			return child == null ? new Node(null) : child;
		}

		protected string ChildText(string name)
		{
			return this.Child(name).GetText();
		}

		protected IList List(string name, CreateElement create)
		{
			ArrayList list = new ArrayList();
			foreach (Node child in this.node.GetChildren(name))
				list.Add(create(child));
			return list;
		}

		protected static BaseElementWithIdName FindById(IList list, string id)
		{
			// Every item must be a BaseElementWithIdName, or the foreach cast throws.
			foreach (BaseElementWithIdName each in list)
			{
				// Plain string equality, so Ids are case-sensitive, and the first match wins when
				// Ids repeat.
				if (each.GetId() == id)
					return each;
			}
			return null;
		}

		//枚举值来自属性文本，文本为空时取 whenEmpty
		protected static T ParseEnum<T>(string text, T whenEmpty) where T : struct
		{
			// Example: ParseEnum("and", SplitType.XOR) gives AND because case is ignored, an empty
			// string gives XOR, and "OR" makes Enum.Parse throw ArgumentException.
			return text == "" ? whenEmpty : (T)Enum.Parse(typeof(T), text, true);
		}
	}

	/// <summary>
	/// 带 Id 和 Name 属性的 XPDL 元素
	/// </summary>
	public abstract class BaseElementWithIdName : BaseElement
	{
		protected BaseElementWithIdName(Node node) : base(node)
		{
		}

		public string GetId()
		{
			return this.node.GetAttribute("Id");
		}

		public string GetName()
		{
			return this.node.GetAttribute("Name");
		}

		public string GetDescription()
		{
			return this.ChildText("Description");
		}

		public ExtendedAttributes GetExtendedAttributes()
		{
			return new ExtendedAttributes(this.Child("ExtendedAttributes"));
		}
	}

	/// <summary>
	/// 解析器在 XPDL 中找不到要求的元素
	/// </summary>
	public class ObjectNotFound : Exception
	{
		public ObjectNotFound(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// 扩展属性集合
	/// </summary>
	public class ExtendedAttributes : BaseElement
	{
		public ExtendedAttributes(Node node) : base(node)
		{
		}

		public IList GetExtendedAttributes()
		{
			return this.List("ExtendedAttribute", delegate(Node n) { return new ExtendedAttribute(n); });
		}

		//没有这个名称的扩展属性时为 null
		public ExtendedAttribute GetExtendedAttributeByName(string name)
		{
			foreach (ExtendedAttribute each in this.GetExtendedAttributes())
			{
				// The first match by Name is returned, so later duplicates are never reached.
				if (each.GetName() == name)
					return each;
			}
			return null;
		}
	}

	/// <summary>
	/// 扩展属性：Name、Value 属性，结构化的内容放在子元素中
	/// </summary>
	public class ExtendedAttribute : BaseElement
	{
		public ExtendedAttribute(Node node) : base(node)
		{
		}

		public string GetName()
		{
			return this.node.GetAttribute("Name");
		}

		public string GetValue()
		{
			return this.node.GetAttribute("Value");
		}

		public string GetText()
		{
			return this.node.GetText();
		}

		public IList GetNodes()
		{
			return this.node.GetChildren();
		}

		//没有这个名称的子元素时为 null
		public Node GetNodeByName(string name)
		{
			return this.node.GetChild(name);
		}
	}
}
