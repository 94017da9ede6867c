/*
 * Minimal IWindowsFormsEditorService that lets UI type editors show modal dialogs by passing them
 * to the designer's IUIService.
 */
namespace FenvaVo.Controls.BackstageView
{
  using System;
  using System.ComponentModel.Design;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;

  public class FormEditorService : IWindowsFormsEditorService
  {
    private IUIService uiService;

    public FormEditorService(IUIService uiService)
    {
      this.uiService = uiService;
    }

    public virtual void CloseDropDown()
    {
      throw new NotImplementedException();
    }

    public virtual void DropDownControl(Control control)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Returns the result the UI service reports; GC.KeepAlive keeps this wrapper reachable until
    /// the dialog has returned.
    /// </summary>
    public virtual DialogResult ShowDialog(Form dialog)
    {
      DialogResult dr = this.uiService.ShowDialog(dialog);

      GC.KeepAlive(this);

      return dr;
    }
  }
}
