/*
 * Design-time converter that offers "None" plus the names of the subfolders of the component's
 * CustomSkinFolder as suggested values, while still allowing free text.
 */
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;

namespace Daltevo
{
	internal class SkinConverter : StringConverter
	{
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context == null) return null;

			var host = (IDesignerHost)context.GetService(typeof(IDesignerHost));

			if (host == null) return null;

			var component = context.Instance as IComponent;

			if (component == null) return null;

			// The component is cast to ITheming, so a component not implementing it throws
			// InvalidCastException.
			var customSkinFolder = ((ITheming)component).CustomSkinFolder;
			var standardValues = new List<string> { "None" };

			if (!string.IsNullOrEmpty(customSkinFolder))
			{
				// A missing folder leaves only "None" in the list.
				var folderInfo = new DirectoryInfo(Helper.MapPath(host, customSkinFolder, PathType.Physical));

				if (folderInfo.Exists)
				{
					var folders = folderInfo.GetDirectories();

					foreach (DirectoryInfo d in folders)
					{
						standardValues.Add(d.Name);
					}
				}
			}

			var values = new StandardValuesCollection(standardValues.ToArray());

			return values;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// False lets the property grid accept values that are not in the list.
			return false;
			
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			if (context == null ) return false;

			return true;
		}
	}
}
