/*
 * Implements IActivationCommands by handing each request to a new command object run against the
 * given product.
 */
using Devart.DbForge.Core.Trial;
using Devart.DbForge.Trial;
using Devart.Shell;

namespace Activation
{

  /// <summary>
  /// Activates and deactivates the product.
  /// </summary>
  internal class TrialActivation : IActivationCommands
  {

    public void Activate(IProductInfo product)
    {
      // The class keeps no fields, so every call builds and runs its own command.
      new ActivateCommand().Execute(product);
    }

    public void Deactivate(IProductInfo product)
    {
      new DeactivateCommand().Execute(product);
    }
  }

}
