// The add-in's own access to the host's data (MELDADEX.RMS.*). Files of the build already import
// these namespaces; their classes come with the issues that bring in their callers.
namespace MELDADEX.RMS.BO
{
}

namespace MELDADEX.RMS.DB
{
}

namespace MELDADEX.RMS.Common
{
}
