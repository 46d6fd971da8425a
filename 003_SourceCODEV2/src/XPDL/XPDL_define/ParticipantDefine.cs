/*
 * Models a process participant: id and name from the base class, plus a participant type, a
 * description, an external reference and extended attributes. These are read from a parsed
 * Participant or given defaults, and written back as a Participant element. A static table, filled
 * once by the type initializer, converts the parser's six participant type values into
 * PDParticipantType. PDParticipants loads one participant per parsed entry, keyed by id.
 */
using System;
using System.Collections;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDParticipant.
	/// </summary>
	public class PDParticipant:PDObjectWithIdName
	{
		/// <summary>
		/// Shared lookup from parser participant type to model participant type.
		/// </summary>
		private static Hashtable types;
		private PDExternalReference eref;
		private PDParticipantType type;
		private PDExtendedAttributes pdExtendedAttributes;
		private string desc;

		static PDParticipant()
		{
			types = new Hashtable();
			types[SYVIZA.WorkFlow.XPDLParser.Elements.ParticipantTypeType.HUMAN] = SYVIZA.WorkFlow.XPDLDefine.PDParticipantType.HUMAN;
			types[SYVIZA.WorkFlow.XPDLParser.Elements.ParticipantTypeType.ORGANIZATIONAL_UNIT] = SYVIZA.WorkFlow.XPDLDefine.PDParticipantType.ORGANIZATIONAL_UNIT;
			types[SYVIZA.WorkFlow.XPDLParser.Elements.ParticipantTypeType.RESOURCE] = SYVIZA.WorkFlow.XPDLDefine.PDParticipantType.RESOURCE ;
			types[SYVIZA.WorkFlow.XPDLParser.Elements.ParticipantTypeType.RESOURCE_SET] = SYVIZA.WorkFlow.XPDLDefine.PDParticipantType.RESOURCE_SET;
			types[SYVIZA.WorkFlow.XPDLParser.Elements.ParticipantTypeType.ROLE] = SYVIZA.WorkFlow.XPDLDefine.PDParticipantType.ROLE ;
			types[SYVIZA.WorkFlow.XPDLParser.Elements.ParticipantTypeType.SYSTEM] =  SYVIZA.WorkFlow.XPDLDefine.PDParticipantType.SYSTEM;
		}

		/// <summary>
		/// A hand-built participant is a ROLE with an empty external reference, no extended
		/// attributes and an empty description.
		/// </summary>
		protected internal PDParticipant(ModelFactory factory):base(factory)
		{
			this.eref = Factory.CreateExternalReference();
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes();
			this.type = PDParticipantType.ROLE;
			this.desc ="";
		}

		protected internal PDParticipant(ModelFactory factory,Participant wfp):base(factory,wfp)
		{
			this.eref = Factory.CreateExternalReference( wfp.GetExternalReference() );
			// Looks the parsed type up in the static table and casts the result; only the six
			// registered values are translated.
			this.type = (PDParticipantType) types[ wfp.GetParticipantType().GetParticipantTypeType() ];
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes( wfp.GetExtendedAttributes() );
			this.desc = wfp.GetDescription();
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

		public PDParticipantType ParticipantType
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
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

		public PDExtendedAttributes ExtendedAttributes
		{
			get
			{
				return pdExtendedAttributes;
			}
		}


		/// <summary>
		/// Order: start tag with escaped Id and Name, ParticipantType with the type's string form,
		/// escaped Description, ExternalReference, then ExtendedAttributes.
		/// </summary>
		public override string ToXML()
		{
			string retXml = "<Participant Id=\""+XmlTagFilter.toEsc(this.ID)+"\" Name=\""+XmlTagFilter.toEsc(this.Name)+"\">";
			retXml += "<ParticipantType Type=\""+this.ParticipantType+"\" />";
			retXml += "<Description>" + XmlTagFilter.toEsc(this.Description) + "</Description>";
			retXml += this.ExternalRefrence.ToXML();
			retXml += this.ExtendedAttributes.ToXML();
			
			retXml += "</Participant>";

			return retXml;
		}
	}
	public class PDParticipants:PDCollection
	{
		protected internal PDParticipants(ModelFactory factory):base(factory)
		{
		}

		protected internal PDParticipants(ModelFactory factory,Participants ps ):base(factory)
		{
		
			foreach( Participant wfp in ps.GetParticipants() )
			{
				// Keyed by GetId, so the indexer looks participants up by their id.
				this[wfp.GetId()] = this.Factory.CreateParticipant(wfp);
			}

		}


		public PDParticipant this[string id]
		{
			get
			{
				return base[id] as PDParticipant;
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
				return "Participants";
			}
		}


	}
}
