/*
 * Lets a property grid pick a folder through a modal dialog and store it as an
 * application-relative path. EditValue opens the dialog at the physical folder of the web
 * application root when the designer's IWebApplication service can resolve it, then rewrites a
 * result lying under that folder into "~/" form. GetEditStyle decides whether the dialog is
 * offered at all.
 */
using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using System.ComponentModel;

namespace Daltevo {
    public class FolderNameBrowser : UITypeEditor {
        /// <summary>
        /// Method called when the folder browser dialog is invoked
        /// by the user.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider
                                        provider, object value) {
            // With no context, target instance or provider there is nothing to resolve, so the
            // base editor's result is returned instead.
            if (context == null || provider == null || context.Instance == null) {
                return base.EditValue(provider, value);
            }
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();

            folderDialog.Description = string.Format("{0} browser", context.PropertyDescriptor.DisplayName);

            // The root's physical path both seeds the dialog and is the prefix replaced
            // afterwards; it stays empty when no web application or project item is found, which
            // skips the rewriting below.
            string appRelativeCurrentExecutionFilePath = "~/";
            string PhysicalPath = string.Empty;

            IWebApplication webApplication = (IWebApplication)provider.GetService(typeof(IWebApplication));
            IProjectItem projectItem;
            if (webApplication != null) {
                projectItem = webApplication.GetProjectItemFromUrl(appRelativeCurrentExecutionFilePath);
                if (projectItem != null) {
                    PhysicalPath = projectItem.PhysicalPath;
                    folderDialog.SelectedPath = PhysicalPath;
                }
            }

            folderDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            if (folderDialog.ShowDialog() == DialogResult.OK) {
                value = folderDialog.SelectedPath;
            }

            folderDialog.Dispose();

            string fileValue = value as string;
            if (!string.IsNullOrEmpty(fileValue) && !string.IsNullOrEmpty(PhysicalPath)) {
                // Example: with PhysicalPath C:\Site\ and a selection of C:\Site\images\icons, the
                // replace gives ~/images\icons, the slash swap gives ~/images/icons and the
                // trailing slash makes ~/images/icons/. A path outside the root is returned
                // unchanged.
                int cchOriginal = fileValue.IndexOf(PhysicalPath);
                if (cchOriginal != -1) {
                    fileValue = fileValue.Replace(PhysicalPath, "~/").Replace(@"\", "/");
                    if (!fileValue.EndsWith("/")) {
                        fileValue += "/";
                    }
                    return fileValue;
                }
            }
            return value;
        }

        /// <summary>
        /// Method called to apply FolderBrowserDialog behavior.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            // Modal gives the property an ellipsis button that calls EditValue; read-only
            // properties and a missing instance get None, so no dialog is shown.
            if ((context != null) && (context.Instance != null) && !context.PropertyDescriptor.IsReadOnly) {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }
    }
}
