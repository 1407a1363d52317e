// Namespaces that FestivalVisitDlg imports (using Builder.Hospital; using Server; and the alias
// SimpleTime = Services.SimpleTime) but takes nothing from; they are declared here so the imports
// resolve.
namespace Builder.Hospital
{
}

namespace Server
{
}

namespace Services.SimpleTime
{
}

// Namespaces that PVPController imports (using Development; using Deviant.MathUtils; using
// TutorialStep;) but takes nothing from.
namespace Development
{
}

namespace Deviant.MathUtils
{
}

namespace TutorialStep
{
}
