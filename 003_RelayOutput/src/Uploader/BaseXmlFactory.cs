using System.Xml;

using System.Security.Permissions;
namespace RelayOutput.Uploader
{
	/// <summary>
	/// Base for factories that load a fixed XML template and then patch its values in place. The
	/// base constructor calls GetXmlTemplate, so an override runs before the subclass constructor
	/// body and must set _xml itself.
	/// </summary>
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public abstract class BaseXmlFactory
	{
		protected XmlDocument _xml;
		public abstract byte[] GetXmlAsByteArray();

		protected BaseXmlFactory()
		{
			GetXmlTemplate();
		}

		protected abstract void GetXmlTemplate();

		protected void UpdateNode(string nodeName, string value)
		{
			// Only the first element with this tag anywhere in the document is changed. An empty
			// element such as "<diagnostics></diagnostics>" has no text child, so the update is
			// silently skipped.
			var nodeList = _xml.GetElementsByTagName(nodeName);
			if (nodeList.Count > 0 && nodeList[0].ChildNodes.Count > 0)
			{
				var node = nodeList[0].ChildNodes[0];
				node.Value = value;
			}
		}

		protected void UpdateNode(string nodeName, string attribute, string value)
		{
			var nodeList = _xml.GetElementsByTagName(nodeName);

			// The attribute must already exist in the template; it is never created here.
			if (nodeList.Count > 0 && nodeList[0].Attributes[attribute] != null)
			{
				nodeList[0].Attributes[attribute].Value = value;
			}
		}

		protected XmlAttribute CreateAttribute(string attributeName, string attributeValue)
		{
			var attribute = _xml.CreateAttribute(attributeName);
			attribute.Value = attributeValue;

			return attribute;
		}
	}
}
