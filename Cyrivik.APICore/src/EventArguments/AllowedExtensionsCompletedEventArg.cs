using System.Collections.Generic;
using Cyrivik.APICore.EventArguments;

namespace Cyrivik.APICore.EventArguments
{
	/// <summary>
	/// Allowed extensions completed event argument.
	/// </summary>
	public class AllowedExtensionsCompletedEventArg : RemoteOperationEventArg
	{
		/// <summary>
		/// Both lists are stored by reference and may be null; nothing here keeps the two lists the
		/// same length or order.
		/// </summary>
		private List<string> _AllowedExtensions;
		private List<string> _AllowedExtensionsPretty;

		/// <summary>
		/// Gets or sets the allowed extensions.
		/// </summary>
		/// <value>The allowed extensions.</value>
		public List<string> AllowedExtensions
		{
			get { return _AllowedExtensions; }
			set { _AllowedExtensions = value; }
		}

		/// <summary>
		/// Gets or sets the allowed extensions pretty.
		/// </summary>
		/// <value>The allowed extensions pretty.</value>
		public List<string> AllowedExtensionsPretty
		{
			get { return _AllowedExtensionsPretty; }
			set { _AllowedExtensionsPretty = value; }
		}
	}
}
