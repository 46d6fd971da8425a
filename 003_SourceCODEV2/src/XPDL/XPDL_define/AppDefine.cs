/*
 * Models the applications a workflow process declares and writes each back as an Application
 * element. PDApplication writes the shared part (escaped Id and Name, Description and extended
 * attributes) and asks its subclass for the definition body through RealApplicationXml. One
 * subclass holds an external reference and the other a list of formal parameters. PDApplications
 * walks the parsed applications, picks a subclass from the kind of definition each one carries,
 * and stores the result under the application's id. Every part is created through the ModelFactory
 * that was passed in.
 */
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;
namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for Application.
	/// </summary>
	public abstract class PDApplication: PDObjectWithIdName                   
	{
		private string desc;
		private PDExtendedAttributes pdExtendedAttributes;


		/// <summary>
		/// A blank application for building a model by hand: empty description and an empty
		/// extended-attribute collection, so ToXML has a collection to write.
		/// </summary>
		protected internal PDApplication(ModelFactory factory):base(factory)
		{
			this.desc = "";
			this.pdExtendedAttributes =  Factory.CreateExtendedAttributes();
		}

		/// <summary>
		/// Copies the description and wraps the parsed extended attributes; id and name are handled
		/// by the base class.
		/// </summary>
		protected internal PDApplication( ModelFactory factory , Application app ):base(factory,app)
		{
			this.desc = app.GetDescription();
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes( app.GetExtendedAttributes() );
		}


		public string Description
		{
			get
			{
				return desc;
			}
			set
			{
				desc = value;
			}
		}

		public PDExtendedAttributes ExtendedAttributes
		{
			get
			{
				return pdExtendedAttributes;
			}
		}

		/// <summary>
		/// Writes the start tag, then Description, then the subclass body from RealApplicationXml,
		/// then extended attributes. Id, Name and Description pass through XmlTagFilter.toEsc.
		/// </summary>
		public override string ToXML()
		{
			string retStr = "<Application Id=\""+XmlTagFilter.toEsc(this.ID)+"\" Name=\""+XmlTagFilter.toEsc(this.Name)+"\">";
			retStr += "<Description>" + XmlTagFilter.toEsc(Description) + "</Description>";
			retStr += this.RealApplicationXml;
			retStr += this.ExtendedAttributes.ToXML();
			
			retStr += "</Application>";
			return retStr;
		}
		/// <summary>
		/// Subclass hook for the definition part; the base class writes nothing here.
		/// </summary>
		protected virtual string RealApplicationXml
		{
			get
			{
				return "";
			}
		}
	}

	public class PDApplications:PDCollection 
	{
		protected internal PDApplications(ModelFactory factory):base(factory)
		{
		}

		protected internal PDApplications( ModelFactory factory ,Applications apps ):base(factory)
		{
		
			// The try covers both the type test and the factory call, so an ObjectNotFound from
			// either one makes the entry an external-reference application. Example: an
			// ExternalReference definition gives the external-reference kind, any other definition
			// gives the formal-parameter kind, and an application whose GetDefination throws
			// ObjectNotFound goes to the catch.
			foreach( Application app in apps.GetApplications() )
				try 
				{
					bool able = app.GetDefination() is ExternalReference;
				
					this[app.GetId()] = (!able) ? (PDApplication) 
						this.Factory.CreateApplicationWithFormalParameters(app) : 
						this.Factory.CreateApplicationWithExternalRefrence( app );
				}
				catch ( ObjectNotFound ) 
				{
					this[app.GetId()] = this.Factory.CreateApplicationWithExternalRefrence( app );	
				}
		}

		public PDApplication this[string id]
		{
			get
			{
				return base[id] as PDApplication; 
			}
			set
			{
				base[id] = value; 
			}
		}

		protected override string  ElementName
		{
			get
			{
				return "Applications";
			}
		}
	}

	public class PDApplicationWithExternalRefrence:PDApplication
	{
		private PDExternalReference eref;
			

		protected internal PDApplicationWithExternalRefrence(ModelFactory f):base(f)
		{
			this.eref = Factory.CreateExternalReference();
		}

		protected internal PDApplicationWithExternalRefrence(ModelFactory f,Application app ):base(f,app)
		{
			// An ObjectNotFound from GetDefination leaves this application with an empty external
			// reference and does not stop the load.
			try 
			{
				this.eref = Factory.CreateExternalReference((ExternalReference) app.GetDefination() );
			}
			catch (ObjectNotFound) 
			{
				this.eref = Factory.CreateExternalReference();
			}
		}

		public PDExternalReference ExternalRefrence
		{
			get
			{
				return eref;
			}
			set
			{
				eref = value;
			}
		}

		protected override string RealApplicationXml
		{
			get
			{
				return this.ExternalRefrence.ToXML();
			}
		}
	}


	public class PDApplicationWithFormalParameters:PDApplication
	{
		private PDFormalParameters fps;
		
		

		protected internal PDApplicationWithFormalParameters(ModelFactory f):base(f)
		{
			this.fps = Factory.CreateFormalParameters();
		}
		
		protected internal PDApplicationWithFormalParameters(ModelFactory f,Application app ):base(f,app)
		{
			// Assumes the parsed definition is a FormalParameters. PDApplications only picks this
			// kind when the definition is not an ExternalReference.
			this.fps = Factory.CreateFormalParameters((FormalParameters) app.GetDefination() );
		}

		public PDFormalParameters FormalParameters
		{
			get
			{
				return this.fps;
			}
		}

		protected override string RealApplicationXml
		{
			get
			{
				return this.FormalParameters.ToXML();
			}
		}
	}
}
