// Stand-in for the host shell's plug-in surface: only the types and members that the App part
// calls, plus what the shell program in Program.cs needs to load it. The real shell is a host
// program and is not rebuilt; missing art is a blank placeholder image.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.DbForge.Core.Trial;
using Devart.Windows.Forms.Drawing;

namespace Devart.Shell
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ModuleAttribute : Attribute
  {
    public ModuleAttribute(string id, bool loadOnStart)
    {
      Id = id;
      LoadOnStart = loadOnStart;
    }

    public string Id { get; }
    public bool LoadOnStart { get; }
    public string Feature { get; set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ToolWindowAttribute : Attribute
  {
    public string Id { get; set; }
    public string Name { get; set; }
    public Type Resource { get; set; }
    public int ImageId { get; set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ToolWindowLayoutAttribute : Attribute
  {
    public bool Pinned { get; set; }
    public bool RestoreVisibility { get; set; }
  }

  public enum CommandBarControlType
  {
    Menu
  }

  [Flags]
  public enum CommandBarItemFlags
  {
    None = 0,
    BeginsAGroup = 1
  }

  public interface ICommandBarService
  {
    void AddBarControl(CommandBarControlType type, string command, string group, string bar, int position, int imageIndex = -1, CommandBarItemFlags flags = CommandBarItemFlags.None);
  }

  /// <summary>Runs a named command of a command group and reports what happened.</summary>
  public interface ICommandService
  {
    void Execute(string group, string command);
    void Report(string text);
  }

  public sealed class FeatureSet
  {
    private readonly HashSet<string> names;

    public FeatureSet(IEnumerable<string> names)
    {
      this.names = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
    }

    public bool IsAvailable(string name)
    {
      return names.Contains(name);
    }
  }

  public static class ServiceManager
  {
    public static ICommandBarService CommandBars { get; set; }
    public static FeatureSet Features { get; set; }
    public static ICommandService Commands { get; set; }
  }

  public interface IActivationCommands
  {
    void Activate(IProductInfo product);
    void Deactivate(IProductInfo product);
  }
}

namespace Devart.Shell.Controls
{
  public class ToolWindowControl : UserControl
  {
  }
}

namespace Devart.DbForge.Core.Trial
{
  public interface IProductInfo
  {
    string Name { get; }
  }
}

namespace Devart.DbForge.Trial
{
  /// <summary>The shell's activation command. No activation service is reachable, so it refuses.</summary>
  public sealed class ActivateCommand
  {
    public void Execute(IProductInfo product)
    {
      Devart.Shell.ServiceManager.Commands.Report("Activation of " + product.Name + " was refused: no activation service is available.");
    }
  }

  public sealed class DeactivateCommand
  {
    public void Execute(IProductInfo product)
    {
      Devart.Shell.ServiceManager.Commands.Report(product.Name + " has no active activation to deactivate.");
    }
  }
}

namespace Devart.DbForge
{
  public static class CompareSR
  {
    public static string SchemaComparisonNewCmdText { get { return "New Schema Comparison"; } }
  }
}

namespace Devart.DbForge.MySql
{
  public abstract class MySqlProviderModule
  {
  }

  public static class StudioSR
  {
    public static string StartPageCaption { get { return "Start Page"; } }
    public static string StartPage_SchemaCompareDescription { get { return "Compare the schemas of two databases."; } }
    public static string StartPage_OpenSchemaCompareName { get { return "Open Schema Comparison"; } }
    public static string StartPage_OpenSchemaCompareDescription { get { return "Open a saved schema comparison."; } }
  }
}

namespace Devart.Windows.Forms.Drawing
{
  public static class ShellImages
  {
    /// <summary>The shell's art is not shipped: every id gives a blank placeholder.</summary>
    public static Image Get(int id)
    {
      return new Bitmap(16, 16);
    }
  }
}

namespace Devart.DbForge.Shell.StartPage.Model
{
  public sealed class CommandLinkModel
  {
    public CommandLinkModel(string name, string text, string description, Image image, string group, string command)
    {
      Name = name;
      Text = text;
      Description = description;
      Image = image;
      Group = group;
      Command = command;
    }

    public string Name { get; }
    public string Text { get; }
    public string Description { get; }
    public Image Image { get; }
    public string Group { get; }
    public string Command { get; }

    public static Image CreateImage(int id)
    {
      return ShellImages.Get(id);
    }
  }

  /// <summary>A start page made of command links; clicking a link runs its command.</summary>
  public sealed class MiniToolStartPageModel : IDisposable
  {
    private readonly CommandLinkModel[] links;

    public MiniToolStartPageModel(params CommandLinkModel[] links)
    {
      this.links = links;
    }

    public Control CreateView()
    {
      FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
      foreach (CommandLinkModel link in links)
      {
        LinkLabel label = new LinkLabel { Name = link.Name, Text = link.Text, Image = link.Image, ImageAlign = ContentAlignment.MiddleLeft, AutoSize = true };
        label.LinkClicked += (sender, e) => Devart.Shell.ServiceManager.Commands.Execute(link.Group, link.Command);
        panel.Controls.Add(label);
        panel.Controls.Add(new Label { Text = link.Description, AutoSize = true });
      }
      return panel;
    }

    public void Dispose()
    {
      foreach (CommandLinkModel link in links)
      {
        link.Image.Dispose();
      }
    }
  }
}
