/*
 * Models one workflow process and all its contents: activities, transitions, participants,
 * applications, data fields, formal parameters, activity sets and extended attributes, plus its
 * start and end activities. Loading from a parsed WorkflowProcess builds each collection through
 * the factory and then links each transition to its source and target activity. It then finds the
 * start and end activities by the ids stored in the StartOfWorkflow and EndOfWorkflow extended
 * attributes. ToXML reverses that last step: it writes the current start and end ids back into
 * those attributes before serializing. PDProcesses loads one process per parsed entry, keyed by
 * id.
 */
using System;
using SYVIZA.WorkFlow.XPDLParser.Elements;
using SYVIZA.WorkFlow.XPDL.Utility;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDProcess.
	/// </summary>
	public class PDProcess:PDObjectWithIdName
	{

		private PDTransitions pdTransitions ;
		private PDActivities pdActivities;
		private PDParticipants pdParticipants;
		private PDApplications pdApplications;
		private PDExtendedAttributes pdExtendedAttributes;
		private PDDataFields pdDataFields;
		private PDFormalParameters pdFormalParameters;
		private PDActivitySets pdActivitySets;
		
		/// <summary>
		/// Set by the loading constructor or by callers. ToXML reads the ID of both, so on a
		/// hand-built process they must be assigned before saving.
		/// </summary>
		private PDActivity startActivity;
		private PDActivity endActivity;
	

		public PDActivity StartActivity
		{
			get
			{
				return this.startActivity;
			}
			set
			{
				this.startActivity = value;
			}
		}

		public PDActivity EndActivity
		{
			get
			{
				return this.endActivity;
			}
			set
			{
				this.endActivity = value;
			}
		}
		

		/// <summary>
		/// The properties are virtual so a subclass can override them, but ToXML and the loading
		/// steps read the fields directly, not these properties.
		/// </summary>
		public virtual PDActivities Activities
		{
			get
			{
				return this.pdActivities;
			}
		}

		public virtual PDParticipants Participants
		{
			get
			{
				return this.pdParticipants;
			}
		}

		public virtual PDApplications Applications
		{
			get
			{
				return this.pdApplications;
			}
		}

		public virtual PDExtendedAttributes ExtendedAttributes
		{
			get
			{
				return this.pdExtendedAttributes;
			}
		}

		public virtual PDDataFields DataFields
		{
			get
			{
				return this.pdDataFields;
			}
		}

		public virtual PDFormalParameters FormalParameters
		{
			get
			{
				return this.pdFormalParameters;
			}
		}

		public virtual PDActivitySets ActivitySets
		{
			get
			{
				return this.pdActivitySets;
			}
		}

		public virtual PDTransitions Transitions
		{
			get
			{
				return this.pdTransitions;
			}
		}

		/// <summary>
		/// Every collection starts empty, and the start and end activities stay unset.
		/// </summary>
		protected internal PDProcess(ModelFactory f):base(f)
		{
			this.pdActivities = Factory.CreateActivities();
			this.pdTransitions = Factory.CreateTransitions();
			this.pdParticipants = Factory.CreateParticipants();
			this.pdApplications = Factory.CreateApplications();
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes();
			this.pdDataFields = Factory.CreateDataFields();
			this.pdFormalParameters = Factory.CreateFormalParameters();
			this.pdActivitySets = Factory.CreateActivitySets();
		}

		protected internal PDProcess(ModelFactory f, WorkflowProcess wfp):base(f,wfp)
		{
			
			// Activities must be built before the transition loop below, because that loop looks
			// activities up by id.
			this.pdActivities = Factory.CreateActivities( wfp.GetActivities() );
			this.pdParticipants = Factory.CreateParticipants( wfp.GetParticipants() );
			this.pdApplications = Factory.CreateApplications( wfp.GetApplications() );
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes( wfp.GetExtendedAttributes() );
			this.pdDataFields = Factory.CreateDataFields( wfp.GetDataFields() );
			this.pdFormalParameters = Factory.CreateFormalParameters( wfp.GetFormalParameters() );
			this.pdActivitySets = Factory.CreateActivitySets( wfp.GetActivitySets() );
			this.pdTransitions = Factory.CreateTransitions( wfp.GetTransitions() );
			
			// Turns the id pair on each transition into object references. Example: a transition
			// with FromActID "A1" and ToActID "A2" gets From and To set to the activities stored
			// under "A1" and "A2".
			foreach( PDTransition each in this.pdTransitions.Values )
			{
				each.From = this.pdActivities[ each.FromActID ];
				each.To = this.pdActivities[each.ToActID];
			}

			// Runs last, after Activities is filled, because both searches scan it.
			this.startActivity = FindStartActivity( wfp );
			this.endActivity   = FindEndActivity( wfp );
		}

		/// <summary>
		/// Reads the id from the StartOfWorkflow extended attribute and returns the first activity
		/// whose ID equals it, comparing case-sensitively. Example: with the value "A1" and
		/// activities "A1" and "A2", it returns "A1". If nothing matches, it throws
		/// PDObjectNotFound and the loading constructor fails.
		/// </summary>
		protected virtual PDActivity FindStartActivity( WorkflowProcess wfp )
		{
			string startActID = wfp.GetExtendedAttributes().GetExtendedAttributeByName("StartOfWorkflow").GetValue();

			foreach( PDActivity eact in this.Activities.Values )
			{
				if ( startActID.Equals( eact.ID ) )
				{
					
					return eact;
				}
			}

			throw new PDObjectNotFound("Start Activity Not Found");
		}

		/// <summary>
		/// Same search as FindStartActivity, using the EndOfWorkflow attribute.
		/// </summary>
		protected virtual PDActivity FindEndActivity( WorkflowProcess wfp )
		{
			string endActID = wfp.GetExtendedAttributes().GetExtendedAttributeByName("EndOfWorkflow").GetValue();

			foreach( PDActivity eact in this.Activities.Values )
			{
				if ( endActID.Equals( eact.ID ) )
				{
					return eact;
				}
			}

			throw new PDObjectNotFound("End Activity Not Found");
		}

		/// <summary>
		/// Replaces the StartOfWorkflow entry with the current start activity's ID, so a changed
		/// StartActivity is kept through a save and a reload.
		/// </summary>
		protected virtual void SaveStartActivity()
		{
			PDExtendedAttribute attr = Factory.CreateExtendedAttribute();
			attr.Name = "StartOfWorkflow";
			attr.Value = this.StartActivity.ID;

			this.ExtendedAttributes[attr.Name] = attr;
		}

		/// <summary>
		/// Same as SaveStartActivity, for the EndOfWorkflow entry and EndActivity.
		/// </summary>
		protected virtual void SaveEndActivity()
		{
			PDExtendedAttribute attr = Factory.CreateExtendedAttribute();
			attr.Name = "EndOfWorkflow";
			attr.Value = this.EndActivity.ID;

			this.ExtendedAttributes[attr.Name] = attr;
		}
		public override string ToXML()
		{

			// Both attributes are refreshed before pdExtendedAttributes is written, so calling
			// ToXML also changes ExtendedAttributes.
			this.SaveStartActivity();
			this.SaveEndActivity();

			string result = "<WorkflowProcess AccessLevel=\"PUBLIC\" Id=\""+XmlTagFilter.toEsc(this.ID)+"\" Name=\""+XmlTagFilter.toEsc(this.Name)+"\">";
			// Created is the local time of serialization.
			result += "<ProcessHeader DurationUnit=\"D\"><Created>"+System.DateTime.Now.ToString()+"</Created></ProcessHeader>";
			// Child collections are written in this fixed order: activities, participants,
			// applications, extended attributes, data fields, formal parameters, activity sets,
			// transitions.
			result += this.pdActivities.ToXML();
			result += this.pdParticipants.ToXML();
			result += this.pdApplications.ToXML();
			result += this.pdExtendedAttributes.ToXML();
			result += this.pdDataFields.ToXML();
			result += this.pdFormalParameters.ToXML();
			result += this.pdActivitySets.ToXML();
			result += this.pdTransitions.ToXML();
		
			result += "</WorkflowProcess>";
			
			return result;
		}
	}


	public class PDProcesses:PDCollection
	{
		protected internal PDProcesses(ModelFactory factory):base(factory)
		{
		}

		protected internal PDProcesses(ModelFactory factory,WorkflowProcesses processes ):base(factory)
		{
		
			foreach( WorkflowProcess process in processes.GetWorkflowProcesses() )
			{
				// Keyed by GetId, so the indexer looks processes up by their id.
				this[process.GetId()] = this.Factory.CreateProcess(process);
			}
		}


		public PDProcess this[string id]
		{
			get
			{
				return base[id] as PDProcess;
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
				return "WorkflowProcesses";
			}
		}

	}
}
