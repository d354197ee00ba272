// Stand-in for the host shell program: a small WinForms window that does the host's part for a
// plug-in assembly. It creates each [Module] class whose feature is on, opens each [ToolWindow]
// class, builds menus and the standard toolbar from the registered bar controls, and offers
// Help > Activate / Deactivate through the plug-in's IActivationCommands class.
//   usage: Shell.exe [--features Name1,Name2] PlugIn.dll
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.DbForge.Core.Trial;
using Devart.Shell;
using Devart.Windows.Forms.Drawing;

namespace Devart.Shell.Host
{
  internal static class Program
  {
    [STAThread]
    private static int Main(string[] args)
    {
      List<string> features = new List<string>();
      string plugIn = null;
      for (int i = 0; i < args.Length; i++)
      {
        if (args[i] == "--features" && i + 1 < args.Length)
        {
          features.AddRange(args[++i].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }
        else
        {
          plugIn = args[i];
        }
      }
      if (plugIn == null)
      {
        Console.Error.WriteLine("usage: Shell.exe [--features Name1,Name2] PlugIn.dll");
        return 2;
      }
      ServiceManager.Features = new FeatureSet(features);
      CommandBarRegistry bars = new CommandBarRegistry();
      ServiceManager.CommandBars = bars;
      Application.EnableVisualStyles();
      ShellForm form = new ShellForm();
      ServiceManager.Commands = form;
      form.LoadPlugIn(Assembly.LoadFrom(plugIn), bars);
      Application.Run(form);
      return 0;
    }
  }

  internal sealed class ProductInfo : IProductInfo
  {
    public ProductInfo(string name)
    {
      Name = name;
    }

    public string Name { get; }
  }

  internal sealed class BarControl
  {
    internal string Command;
    internal string Group;
    internal string Bar;
    internal int Position;
    internal bool BeginsGroup;
  }

  internal sealed class CommandBarRegistry : ICommandBarService
  {
    internal readonly List<BarControl> Controls = new List<BarControl>();

    public void AddBarControl(CommandBarControlType type, string command, string group, string bar, int position, int imageIndex = -1, CommandBarItemFlags flags = CommandBarItemFlags.None)
    {
      Controls.Add(new BarControl { Command = command, Group = group, Bar = bar, Position = position, BeginsGroup = (flags & CommandBarItemFlags.BeginsAGroup) != 0 });
    }
  }

  internal sealed class ShellForm : Form, ICommandService
  {
    private const string StandardToolbar = "ToolbarStandard";
    private readonly MenuStrip menu = new MenuStrip();
    private readonly ToolStrip toolbar = new ToolStrip();
    private readonly TabControl windows = new TabControl { Dock = DockStyle.Fill };
    private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();

    public ShellForm()
    {
      Text = "Shell";
      Width = 800;
      Height = 600;
      windows.ImageList = new ImageList();
      StatusStrip statusStrip = new StatusStrip();
      statusStrip.Items.Add(status);
      Controls.Add(windows);
      Controls.Add(toolbar);
      Controls.Add(menu);
      Controls.Add(statusStrip);
      MainMenuStrip = menu;
    }

    public void Execute(string group, string command)
    {
      Report("Ran command " + command + " of group " + group + ".");
    }

    public void Report(string text)
    {
      status.Text = text;
    }

    internal void LoadPlugIn(Assembly plugIn, CommandBarRegistry bars)
    {
      Type[] types = plugIn.GetTypes();
      foreach (Type type in types)
      {
        ModuleAttribute module = type.GetCustomAttribute<ModuleAttribute>();
        if (module != null && (module.Feature == null || ServiceManager.Features.IsAvailable(module.Feature)))
        {
          try
          {
            Activator.CreateInstance(type, true);
          }
          catch (TargetInvocationException e)
          {
            MessageBox.Show(this, e.InnerException.Message, "Module not loaded");
          }
        }
      }
      foreach (Type type in types)
      {
        ToolWindowAttribute window = type.GetCustomAttribute<ToolWindowAttribute>();
        if (window != null)
        {
          TabPage page = new TabPage((string)window.Resource.GetProperty(window.Name).GetValue(null, null));
          windows.ImageList.Images.Add(ShellImages.Get(window.ImageId));
          page.ImageIndex = windows.ImageList.Images.Count - 1;
          Control content = (Control)Activator.CreateInstance(type, true);
          content.Dock = DockStyle.Fill;
          page.Controls.Add(content);
          windows.TabPages.Add(page);
        }
      }
      foreach (IGrouping<string, BarControl> bar in bars.Controls.GroupBy(c => c.Bar))
      {
        ToolStripItemCollection items = bar.Key == StandardToolbar ? toolbar.Items : ((ToolStripMenuItem)menu.Items.Add(bar.Key)).DropDownItems;
        foreach (BarControl control in bar.OrderBy(c => c.Position))
        {
          if (control.BeginsGroup && items.Count > 0)
          {
            items.Add(new ToolStripSeparator());
          }
          items.Add(control.Command, null, (sender, e) => Execute(control.Group, control.Command));
        }
      }
      Type activation = types.FirstOrDefault(t => typeof(IActivationCommands).IsAssignableFrom(t) && !t.IsAbstract);
      if (activation != null)
      {
        IActivationCommands commands = (IActivationCommands)Activator.CreateInstance(activation, true);
        IProductInfo product = new ProductInfo(plugIn.GetName().Name);
        ToolStripMenuItem help = (ToolStripMenuItem)menu.Items.Add("Help");
        help.DropDownItems.Add("Activate", null, (sender, e) => commands.Activate(product));
        help.DropDownItems.Add("Deactivate", null, (sender, e) => commands.Deactivate(product));
      }
    }
  }
}
