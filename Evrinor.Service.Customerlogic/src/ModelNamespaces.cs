// Several customer logics import Evrinor.Core.Models.Enums and Evrinor.Core.Models.Survey, but every
// type they use (SurveyOptions, Parcel, Address) stands in Evrinor.Core.Models. Declaring the two
// namespaces here keeps those imports valid without adding a type that nothing reads.
namespace Evrinor.Core.Models.Enums { }

namespace Evrinor.Core.Models.Survey { }
