// Namespaces the sources import that hold nothing the installer uses.
namespace Intuit.Dalvevik.Esd.Core.Portable.Utilities
{
}

namespace Intuit.Tax.Installers.Common.ConfigFileResources
{
}

namespace Intuit.Tax.Installers.Reporting
{
}
