using System.ComponentModel;
using System.Runtime.InteropServices;
using App.Licensing;
using CommandBars;
using Devart.Shell;

namespace Devart.DbForge.MySql.Studio
{
  /// <summary>
  /// Represents the module for the schema compare provider.
  /// </summary>
  [Module("B593D99D-094E-4BFE-BE32-A52744872D82", true, Feature = "Provider")]
  [Guid("B593D99D-094E-4BFE-BE32-A52744872D82")]
  [LicenseProvider(typeof(KeyLicenseProvider))]
  public sealed class MySqlSchemaCompareProviderModule : MySqlProviderModule
  {
    ///<summary>
    /// Initializes a new instance of the <see cref="MySqlSchemaCompareProviderModule"/> class.
    ///</summary>
    public MySqlSchemaCompareProviderModule()
    {
      LicenseManager.Validate(typeof(MySqlSchemaCompareProviderModule), this);
      CommandBarSetup.RegisterCommands();
    }
  }

}
