/*
 * Hosts the start page tool window. Its constructor builds a start page model from two command
 * links, one for a new schema comparison and one for opening a comparison. It then adds the
 * model's view as the window's content. The window owns the model and disposes it along with
 * itself.
 */
using System.Runtime.CompilerServices;
using Devart.DbForge;
using Devart.DbForge.MySql;
using Devart.DbForge.Shell.StartPage.Model;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Windows.Forms.Drawing;

namespace StartPage
{
  [ToolWindow(Id = "22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93", Name = "StartPageCaption", Resource = typeof(StudioSR), ImageId = 23)]
  [ToolWindowLayout(Pinned = true, RestoreVisibility = false)]
  internal class StartPageToolWindow : ToolWindowControl
  {
    private readonly MiniToolStartPageModel model;

    public StartPageToolWindow()
    {
      model = new MiniToolStartPageModel(CreateNewComparisonLink(), CreateOpenComparisonLink());
      Controls.Add(model.CreateView());
    }

    protected override void Dispose(bool disposing)
    {
      // The model is released only during explicit disposal, as the standard dispose pattern
      // requires.
      if (disposing)
      {
        model.Dispose();
      }
      base.Dispose(disposing);
    }

    private static CommandLinkModel CreateNewComparisonLink()
    {
      // Both links target "MySqlDatabaseCompare" and differ in id, text, description, image and
      // command name.
      return new CommandLinkModel("liSchemaCompare", CompareSR.SchemaComparisonNewCmdText, StudioSR.StartPage_SchemaCompareDescription, CommandLinkModel.CreateImage(0x726), "MySqlDatabaseCompare", "SchemaComparison");
    }

    private static CommandLinkModel CreateOpenComparisonLink()
    {
      return new CommandLinkModel("liOpen", StudioSR.StartPage_OpenSchemaCompareName, StudioSR.StartPage_OpenSchemaCompareDescription, CommandLinkModel.CreateImage(0), "MySqlDatabaseCompare", "OpenSchemaComparison");
    }
  }

}
