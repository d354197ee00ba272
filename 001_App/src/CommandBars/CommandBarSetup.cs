/*
 * Registers the script execution command on a database menu and on the standard toolbar. It also
 * adds a scripts folder item to the tasks menu, but only when that feature is available.
 */
using Devart.Shell;

namespace CommandBars
{

  /// <summary>
  /// Configures command bars.
  /// </summary>
  internal class CommandBarSetup
  {

    /// <summary>
    /// Configures the command bars.
    /// </summary>
    public static void RegisterCommands()
    {
      ICommandBarService commandBars = ServiceManager.CommandBars;
      commandBars.AddBarControl(CommandBarControlType.Menu, "ExecuteScript", "ScriptExecution", "CRDatabaseMenu", 3020);
      // On the toolbar, the BeginsAGroup flag places the control at the start of a new group.
      commandBars.AddBarControl(CommandBarControlType.Menu, "ExecuteScript", "ScriptExecution", "ToolbarStandard", 600, -1, CommandBarItemFlags.BeginsAGroup);
      // When the feature is unavailable, the tasks menu gets no scripts folder item.
      if (ServiceManager.Features.IsAvailable("ComparerScriptsFolder"))
      {
        commandBars.AddBarControl(CommandBarControlType.Menu, "CreateScriptsFolderMenu", "Database", "TasksMenu", 730);
      }
    }
  }

}
