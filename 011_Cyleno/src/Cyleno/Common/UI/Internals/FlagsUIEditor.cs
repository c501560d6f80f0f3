using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Cyleno.Common.UI.Internals
{
	/// <summary>
	/// Drop-down editor for the flags properties of ADPicker: the checked names of a
	/// FlagsEditorControl become the new value.
	/// </summary>
	internal class FlagsUIEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = provider == null ? null
				: (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (service == null || value == null)
				return value;

			using (FlagsEditorControl editor = new FlagsEditorControl(value))
			{
				service.DropDownControl(editor);
				return Enum.Parse(value.GetType(), editor.Flags);
			}
		}
	}
}
