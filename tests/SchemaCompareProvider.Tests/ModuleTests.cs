using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Activation;
using Devart.DbForge.Core.Trial;
using Devart.DbForge.MySql.Studio;
using Devart.Shell;
using StartPage;
using Xunit;

namespace SchemaCompareProvider.Tests
{
  public class ModuleTests : ICommandBarService, ICommandService, IProductInfo
  {
    private readonly List<string> controls = new List<string>();
    private readonly List<string> ran = new List<string>();

    public ModuleTests()
    {
      TrialStores.Reset();
      ServiceManager.CommandBars = this;
      ServiceManager.Commands = this;
    }

    string IProductInfo.Name { get { return "Product"; } }

    void ICommandBarService.AddBarControl(CommandBarControlType type, string command, string group, string bar, int position, int imageIndex, CommandBarItemFlags flags)
    {
      controls.Add(command + " " + bar + " " + position + " " + flags);
    }

    void ICommandService.Execute(string group, string command)
    {
      ran.Add(group + "." + command);
    }

    void ICommandService.Report(string text)
    {
      ran.Add(text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ModuleChecksItsLicenceAndPlacesTheScriptCommands(bool scriptsFolder)
    {
      ServiceManager.Features = new FeatureSet(scriptsFolder ? new[] { "ComparerScriptsFolder" } : new string[0]);

      new MySqlSchemaCompareProviderModule();

      Assert.Equal(1, TrialStores.Read().GraceDays);
      List<string> expected = new List<string> { "ExecuteScript CRDatabaseMenu 3020 None", "ExecuteScript ToolbarStandard 600 BeginsAGroup" };
      if (scriptsFolder)
      {
        expected.Add("CreateScriptsFolderMenu TasksMenu 730 None");
      }
      Assert.Equal(expected, controls);
    }

    [Fact]
    public void StartPageLinksRunTheirComparisonCommands()
    {
      using (StartPageToolWindow window = new StartPageToolWindow())
      {
        List<LinkLabel> links = window.Controls[0].Controls.OfType<LinkLabel>().ToList();
        Assert.Equal(new[] { "liSchemaCompare", "liOpen" }, links.Select(l => l.Name));
        MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (LinkLabel link in links)
        {
          click.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }
      }
      Assert.Equal(new[] { "MySqlDatabaseCompare.SchemaComparison", "MySqlDatabaseCompare.OpenSchemaComparison" }, ran);
    }

    [Fact]
    public void ActivationCommandsReachTheShellForTheProduct()
    {
      TrialActivation activation = new TrialActivation();

      activation.Activate(this);
      activation.Deactivate(this);

      Assert.Equal(2, ran.Count);
      Assert.Contains("Activation of Product was refused", ran[0]);
      Assert.Contains("Product has no active activation", ran[1]);
    }
  }
}
