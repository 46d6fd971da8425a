/*
 * Wrappers for an XPDL application and its data declarations. They cover applications looked up by
 * Id, an application's definition as either formal parameters or an external reference, data
 * fields with initial value and length, and data types. Enum attributes go through ParseEnum, each
 * with its own default for an absent attribute. DataType returns a BasicType wrapper or the raw
 * Node, leaving other type kinds to the caller.
 */
using System.Collections;
using SYVIZA.WorkFlow.XPDL.Utility;

namespace SYVIZA.WorkFlow.XPDLParser.Elements
{
	public class Applications : BaseElement
	{
		public Applications(Node node) : base(node)
		{
		}

		public IList GetApplications()
		{
			return this.List("Application", delegate(Node n) { return new Application(n); });
		}

		public Application GetApplicationById(string id)
		{
			// Returns null when no application has that Id.
			return (Application)FindById(this.GetApplications(), id);
		}
	}

	/// <summary>
	/// 应用（设计器中的表单模式）：由形式参数或外部引用定义
	/// </summary>
	public class Application : BaseElementWithIdName
	{
		public Application(Node node) : base(node)
		{
		}

		//FormalParameters 或 ExternalReference，两者都没有时抛出 ObjectNotFound
		public object GetDefination()
		{
			// FormalParameters is checked first, so an application carrying both is read as formal
			// parameters.
			Node child = this.node.GetChild("FormalParameters");
			if (child != null)
				return new FormalParameters(child);
			child = this.node.GetChild("ExternalReference");
			if (child != null)
				return new ExternalReference(child);
			throw new ObjectNotFound("Application " + this.GetId() + " has no definition");
		}
	}

	public class FormalParameters : BaseElement
	{
		public FormalParameters(Node node) : base(node)
		{
		}

		public IList GetFormalParameters()
		{
			return this.List("FormalParameter", delegate(Node n) { return new FormalParameter(n); });
		}
	}

	public class FormalParameter : BaseElement
	{
		public FormalParameter(Node node) : base(node)
		{
		}

		public string GetId()
		{
			return this.node.GetAttribute("Id");
		}

		public string GetIndex()
		{
			// Index is returned as text; no number conversion happens here.
			return this.node.GetAttribute("Index");
		}

		public string GetDescription()
		{
			return this.ChildText("Description");
		}

		public DataType GetDataType()
		{
			return new DataType(this.Child("DataType"));
		}

		public FormalParameterMode GetFormalParameterMode()
		{
			// An absent Mode attribute gives NONE rather than IN.
			return ParseEnum(this.node.GetAttribute("Mode"), FormalParameterMode.NONE);
		}
	}

	//设计器：OUT 读写，IN 只读，INOUT 隐藏，空为未设定
	public enum FormalParameterMode
	{
		IN,
		OUT,
		INOUT,
		NONE
	}

	public class DataFields : BaseElement
	{
		public DataFields(Node node) : base(node)
		{
		}

		public IList GetDataFields()
		{
			return this.List("DataField", delegate(Node n) { return new DataField(n); });
		}
	}

	public class DataField : BaseElementWithIdName
	{
		public DataField(Node node) : base(node)
		{
		}

		public DataType GetDataType()
		{
			return new DataType(this.Child("DataType"));
		}

		public string GetInitialValue()
		{
			// Text of the InitialValue child, empty when absent; GetLength below likewise returns
			// raw text.
			return this.ChildText("InitialValue");
		}

		public string GetLength()
		{
			return this.ChildText("Length");
		}
	}

	public class DataType : BaseElement
	{
		public DataType(Node node) : base(node)
		{
		}

		//BasicType，其他类型按 Node 返回，没有类型时为 null
		public object GetDataTypes()
		{
			// Only the first child element is examined: a DataType holding a BasicType with Type
			// INTEGER yields a BasicType reporting INTEGER, while a first child of any other name
			// comes back as that Node.
			IList children = this.node.GetChildren();
			if (children.Count == 0)
				return null;
			Node type = (Node)children[0];
			return type.GetName() == "BasicType" ? (object)new BasicType(type) : type;
		}
	}

	public class BasicType : BaseElement
	{
		public BasicType(Node node) : base(node)
		{
		}

		public BasicTypeType GetBasicTypeType()
		{
			// STRING when Type is absent.
			return ParseEnum(this.node.GetAttribute("Type"), BasicTypeType.STRING);
		}
	}

	public enum BasicTypeType
	{
		STRING,
		FLOAT,
		INTEGER,
		REFERENCE,
		DATETIME,
		BOOLEAN,
		PERFORMER
	}
}
