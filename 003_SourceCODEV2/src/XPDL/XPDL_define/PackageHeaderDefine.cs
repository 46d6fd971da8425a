/*
 * Holds the package vendor and writes a PackageHeader with a fixed XPDLVersion, the vendor and a
 * Created stamp.
 */
using System;
using SYVIZA.WorkFlow.XPDLParser.Elements;
namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// Summary description for PDPackageHeader.
	/// </summary>
	public class PDPackageHeader:PDObject
	{
		
		private string vendor;
		

		protected internal PDPackageHeader(ModelFactory factory):base(factory)
		{
			vendor = "";
		}

		protected internal PDPackageHeader(ModelFactory factory,PackageHeader pkg):base(factory)
		{
			vendor = pkg.GetVendor();
		}
		
		public string Vendor
		{
			get
			{
				return vendor;
			}
			set
			{
				vendor = value;
			}
		}

		public override string ToXML()
		{
			string xmlHeader =  "<PackageHeader><XPDLVersion>1.0</XPDLVersion><Vendor>";
			
			xmlHeader+= this.Vendor;
			xmlHeader+="</Vendor><Created>";
			// Created is the local time at the moment of serialization, formatted by
			// DateTime.ToString under the current culture. It is not read from the parsed header.
			xmlHeader +=System.DateTime.Now.ToString() ;
			xmlHeader += "</Created></PackageHeader>";
			return xmlHeader;
		}
	}
}
