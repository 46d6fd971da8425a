/*
 * Supplies the base classes of the definition model and one complete leaf. PDObject keeps the
 * creating factory for subclasses and requires ToXML. PDObjectWithIdName copies Id and Name from a
 * parsed element or starts them empty. PDCollection keys children by Id and writes them inside one
 * wrapper element. PDActualParameters writes escaped parameter text.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// 流程定义模型的基类：由 ModelFactory 创建，ToXML 写出对应的 XPDL。
	/// </summary>
	[Serializable()]
	public abstract class PDObject
	{
		/// <summary>
		/// Excluded from binary serialization, so a deserialized object has a null Factory.
		/// </summary>
		[NonSerialized()]
		private ModelFactory factory;

		protected internal PDObject(ModelFactory factory)
		{
			this.factory = factory;
		}

		protected ModelFactory Factory
		{
			get
			{
				return factory;
			}
		}

		public abstract string ToXML();
	}

	/// <summary>
	/// 带 Id 和 Name 的模型对象
	/// </summary>
	public abstract class PDObjectWithIdName : PDObject
	{
		private string id;
		private string name;

		protected internal PDObjectWithIdName(ModelFactory factory) : base(factory)
		{
			// Both start as empty strings rather than null.
			this.id = this.name = "";
		}

		protected internal PDObjectWithIdName(ModelFactory factory, BaseElementWithIdName element) : base(factory)
		{
			this.id = element.GetId();
			this.name = element.GetName();
		}

		public string ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
	}

	/// <summary>
	/// 按 Id 保存的模型对象集合，保持加入的顺序；按 Id 赋值时加入或替换
	/// </summary>
	public abstract class PDCollection : PDObject
	{
		/// <summary>
		/// OrderedDictionary keeps insertion order, so ToXML writes children in the order their Ids
		/// were first added; assigning to an existing Id replaces the value in place without moving
		/// it.
		/// </summary>
		private OrderedDictionary items = new OrderedDictionary();

		protected internal PDCollection(ModelFactory factory) : base(factory)
		{
		}

		public PDObject this[string id]
		{
			get
			{
				// An unknown Id gives null rather than an exception.
				return items[id] as PDObject;
			}
			set
			{
				items[id] = value;
			}
		}

		public ICollection Values
		{
			get
			{
				return items.Values;
			}
		}

		protected abstract string ElementName
		{
			get;
		}

		public override string ToXML()
		{
			// Example: with ElementName Activities and two children, the result is the opening
			// tag, both children's XML in insertion order, then the closing tag; with no children
			// it is just the two tags.
			string retXml = "<" + this.ElementName + ">";
			foreach (PDObject each in this.Values)
			{
				retXml += each.ToXML();
			}
			retXml += "</" + this.ElementName + ">";
			return retXml;
		}
	}

	/// <summary>
	/// 流程相关数据：数据域和形式参数
	/// </summary>
	public interface IPDRelevantData
	{
		string InitialValue
		{
			get;
			set;
		}
	}

	public enum PDFormalParameterMode
	{
		IN,
		OUT,
		INOUT
	}

	public enum PDParticipantType
	{
		HUMAN,
		ORGANIZATIONAL_UNIT,
		RESOURCE,
		RESOURCE_SET,
		ROLE,
		SYSTEM
	}

	/// <summary>
	/// 实际参数：参数文本的列表
	/// </summary>
	public class PDActualParameters : PDObject
	{
		private IList parameters;

		protected internal PDActualParameters(ModelFactory factory) : base(factory)
		{
			this.parameters = new ArrayList();
		}

		protected internal PDActualParameters(ModelFactory factory, ActualParameters aps) : base(factory)
		{
			// Keeps the list the parser built; BaseElement.List creates a new ArrayList on every
			// call, so this object does not share it.
			this.parameters = aps.GetActualParameters();
		}

		public override string ToXML()
		{
			string retXml = "<ActualParameters>";
			foreach (string each in this.parameters)
			{
				// Each text is escaped through toEsc, and a null entry becomes an empty element.
				retXml += "<ActualParameter>" + SYVIZA.WorkFlow.XPDL.Utility.XmlTagFilter.toEsc(each) + "</ActualParameter>";
			}
			retXml += "</ActualParameters>";
			return retXml;
		}
	}
}
