/*
 * A COM-visible package class whose Install and Uninstall hooks the host can call. Both hooks
 * currently do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using RelayOutput.Models;
using RelayOutput.Services;
using RelayOutput.UI;
using RelayOutput.ViewModels;
using SNAGITLib;

namespace RelayOutput
{
	[
		Guid("79811B29-9C10-4FCB-A117-6030F2DC12BB"),
		ClassInterface(ClassInterfaceType.None),
		ComVisible(true)
	]
	public class CPackage : MarshalByRefObject, IPackageSetup
	{
		[ComVisible(true)]
		public void Install()
		{
		}

		[ComVisible(true)]
		public void Uninstall()
		{
		}
	}
}
