/*
 * Picks the customer profile for a domain name. A static table maps each known domain key,
 * including test, demo and accept variants, to a delegate that builds a profile. Create finds the
 * key equal to the domain ignoring case and invokes its delegate, so every call returns a new
 * profile instance. Many keys share one delegate and so produce the same profile type. A domain
 * with no matching key, null included, gets a new CloudProfile.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Service.Customerlogic.Cloud.DalvaDor;
using Evrinor.Service.Customerlogic.Cloud.SolneNex;
using evrinor.service.customerlogic.cloud.Decathlon;
using Evrinor.Service.Customerlogic.Cloud.ZaltaTo;
using Evrinor.Service.Customerlogic.Cloud.CalroTra;
using Evrinor.Service.Customerlogic.Cloud.DemoPurposes;
using Evrinor.Service.Customerlogic.Cloud.Quatadex;
using Evrinor.Service.Customerlogic.Cloud.ElneLin;
using Evrinor.Service.Customerlogic.Cloud.Beldavan;
using Evrinor.Service.Customerlogic.Cloud.EvvoTro;
using Evrinor.Service.Customerlogic.Cloud.DraneTix;
using Evrinor.Service.Customerlogic.Cloud.Ixdevan;
using Evrinor.Service.Customerlogic.Cloud.ValreNo;
using Evrinor.Service.Customerlogic.Cloud.Velvorix;
using Evrinor.Service.Customerlogic.Cloud.Selnevio;
using Evrinor.Service.Customerlogic.Cloud.Dormevio;
using Evrinor.Service.Customerlogic.Cloud.NorriFen;
using Evrinor.Service.Customerlogic.Cloud.Gardevia;
using Evrinor.Service.Customerlogic.Cloud.SoltaZo;
using Evrinor.Service.Customerlogic.Cloud.DorneTra;
using Evrinor.Service.Customerlogic.Cloud.LormeZa;
using Evrinor.Service.Customerlogic.Cloud.WelvaLor;
using Evrinor.Service.Customerlogic.Cloud.Ellavex;
using Evrinor.Service.Customerlogic.Cloud.DorteZa;
using Evrinor.Service.Customerlogic.Cloud.Solbelor;
using Evrinor.Service.Customerlogic.Cloud.ElneLin;
using Evrinor.Service.Customerlogic.Cloud.Brabeto;
using evrinor.service.customerlogic.cloud.CustomerWithDefaultSurvey;
using evrinor.service.customerlogic.cloud.CustomerWithDefaultSurveyAndSignature;
using Evrinor.Service.Customerlogic.Galsabex;
using Evrinor.Service.Customerlogic.Fruit;
using Evrinor.Service.Customerlogic.Cloud.Zalsalio;
using Evrinor.Service.Customerlogic.BrinetiaMeldetec;
using Evrinor.Service.Customerlogic.Ixtetor;
using Evrinor.Service.Customerlogic.Plus;
using Evrinor.Service.Customerlogic.Raldavia;
using Evrinor.Service.Customerlogic.Lordetro;
using System;
using System.Collections.Generic;
using System.Linq;

public static class ProfileFactory
{
    /// <summary>
    /// Both Dravario keys are public constants, so other code can use the exact strings that key
    /// the lookup table below.
    /// </summary>
    public const string DravarioDomain = "DRAVARIO";
    public const string AcceptDravarioDomain = "ACCEPT-DRAVARIO";

    /// <summary>
    /// Each field is a delegate that constructs a new profile only when invoked. The same field may
    /// appear under several domain keys in the table, such as the four ixtetor environments below.
    /// </summary>
    static readonly Func<IEvrinorProfile> ixtetorProfile = () => new IxtetorProfile();
    static readonly Func<IEvrinorProfile> galsabexProfile = () => new GalsabexProfile();
    static readonly Func<IEvrinorProfile> eldatraProfile = () => new EldatraProfile();
    static readonly Func<IEvrinorProfile> dravarioExpressProfile = () => new Evrinor.Service.Customerlogic.DravarioExpress.DravarioExpressProfile();
    static readonly Func<IEvrinorProfile> dorvaBexProfile = () => new Evrinor.Service.Customerlogic.DorvaBex.DorvaBexProfile();
    static readonly Func<IEvrinorProfile> plusProfile = () => new PlusProfile();
    static readonly Func<IEvrinorProfile> fruitProfile = () => new FruitProfile();
    static readonly Func<IEvrinorProfile> zalsalioProfile = () => new ZalsalioProfile();
    static readonly Func<IEvrinorProfile> lordetroProfile = () => new LordetroProfile();
    static readonly Func<IEvrinorProfile> levvhvaProfile = () => new BrinetiaMeldetecProfile();
    static readonly Func<IEvrinorProfile> welvaLorProfile = () => new WelvaLorProfile();
    static readonly Func<IEvrinorProfile> draneTixProfile = () => new DraneTixProfile();
    static readonly Func<IEvrinorProfile> crispProfile = () => new CrispProfile();
    static readonly Func<IEvrinorProfile> ixdevanProfile = () => new IxdevanProfile();
    static readonly Func<IEvrinorProfile> quatadexProfile = () => new QuatadexProfile();
    /// <summary>
    /// "DEMO-QUATADEX" gets its own demo profile, while "AMSTERDAM" and "QUATADEX" share the
    /// ordinary Quatadex delegate. The SolneNex pair follows the same split.
    /// </summary>
    static readonly Func<IEvrinorProfile> quatadexDemoProfile = () => new QuatadexDemoProfile();
    static readonly Func<IEvrinorProfile> solneNexProfile = () => new SolneNexProfile();
    static readonly Func<IEvrinorProfile> solneNexDemoProfile = () => new SolneNexDemoProfile();
    /// <summary>
    /// Matching is on the whole string: "test" selects DemoProfile, while "test-ixtetor" and
    /// "TEST-LORDETRO" select their own profiles. No prefix or substring matching takes place.
    /// </summary>
    static readonly Func<IEvrinorProfile> demoProfile = () => new DemoProfile();
    static readonly Func<IEvrinorProfile> dalvaDorProfile = () => new DalvaDorProfile();
    static readonly Func<IEvrinorProfile> norriFenProfile = () => new NorriFenProfile();
    static readonly Func<IEvrinorProfile> valreNoProfile = () => new ValreNoProfile();
    static readonly Func<IEvrinorProfile> selnevioProfile = () => new SelnevioProfile();
    static readonly Func<IEvrinorProfile> lormeZaProfile = () => new LormeZaProfile();
    static readonly Func<IEvrinorProfile> dormevioProfile = () => new DormevioProfile();
    static readonly Func<IEvrinorProfile> velvorixProfile = () => new VelvorixProfile();
    static readonly Func<IEvrinorProfile> ellavexProfile = () => new EllaVexProfile();
    static readonly Func<IEvrinorProfile> calrotraProfile = () => new CalroTraProfile();
    static readonly Func<IEvrinorProfile> soltaZoProfile = () => new SoltaZoProfile();
    static readonly Func<IEvrinorProfile> zaltaToProfile = () => new ZaltaToProfile();
    static readonly Func<IEvrinorProfile> lorneVanProfile = () => new LorneVanProfile();
    static readonly Func<IEvrinorProfile> gardeviaProfile = () => new GardeviaProfile();
    static readonly Func<IEvrinorProfile> evvoTroProfile = () => new EvvoTroProfile();
    static readonly Func<IEvrinorProfile> dorneTraProfile = () => new DorneTraProfile();
    static readonly Func<IEvrinorProfile> elneLinProfile = () => new ElneLinProfile();
    static readonly Func<IEvrinorProfile> dorteZasProfile = () => new DorteZaProfile();
    static readonly Func<IEvrinorProfile> solbelorProfile = () => new SolbelorProfile();
    static readonly Func<IEvrinorProfile> beldavanProfile = () => new BeldavanProfile();
    static readonly Func<IEvrinorProfile> decathlonProfile = () => new DecathlonProfile();
    static readonly Func<IEvrinorProfile> brabetoProfile = () => new BrabetoProfile();
    /// <summary>
    /// Shared by seven keys, from "naturals" to "jalvania", which all get the same default-survey
    /// logic.
    /// </summary>
    static readonly Func<IEvrinorProfile> defaultWithSurveyProfile = () => new CustomerWithDefaultSurveyProfile();
    /// <summary>
    /// Shared by eight keys, from "quadero" through "dev", which all get a default survey with its
    /// signature option turned on.
    /// </summary>
    static readonly Func<IEvrinorProfile> defaultWithSurveyAndSignatureProfile = () => new CustomerWithDefaultSurveyAndSignatureProfile();
    /// <summary>
    /// This delegate has no key in the table. Create falls back to it when no key matches.
    /// </summary>
    static readonly Func<IEvrinorProfile> defaultProfile = () => new CloudProfile();

    /// <summary>
    /// Static fields initialize in textual order, so this table must stay below the delegate
    /// fields. Placed above them, it would capture null delegates, and Create would treat those as
    /// no match and return a CloudProfile. The dictionary uses the default case-sensitive comparer.
    /// Two keys differing only in case could therefore both be added, but a domain equal to both
    /// would make SingleOrDefault in Create throw. An exact duplicate key makes the initializer
    /// throw during type initialization.
    /// </summary>
    private static readonly Dictionary<string, Func<IEvrinorProfile>> domainLookup =
        new Dictionary<string, Func<IEvrinorProfile>>
    {
        {"test-ixtetor", ixtetorProfile},
        {"demo-ixtetor", ixtetorProfile},
        {"accept-ixtetor", ixtetorProfile},
        {"ixtetor", ixtetorProfile},

        {"GALSABEX", galsabexProfile},
        {"ACCEPT-GALSABEX", galsabexProfile},

        {"eldatra", eldatraProfile},
        {"proboprint", eldatraProfile},
        {"ACCEPT-eldatra", eldatraProfile},

        {DravarioDomain, dravarioExpressProfile},
        {AcceptDravarioDomain, dravarioExpressProfile},

        {"alsato", dorvaBexProfile},
        {"ACCEPT-alsato", dorvaBexProfile},

        {"PLUS", plusProfile},
        {"PLUS-DRANEVEL", plusProfile},
        {"PLUS-PATER", plusProfile},
        {"PLUS-QUARETO", plusProfile},
        {"ACCEPT-PLUS", plusProfile},

        {"FRUIT", fruitProfile},
        {"ZALSALIO", zalsalioProfile},

        {"LORDETRO", lordetroProfile},
        {"ACCEPT-LORDETRO", lordetroProfile},
        {"TEST-LORDETRO", lordetroProfile},

        {"LEVVHVA", levvhvaProfile },
        {"WELVALOR", welvaLorProfile},
        {"DRANETIX", draneTixProfile},
        {"CRISP", crispProfile},
        {"CRISP-T", crispProfile},
        {"AMSTERDAM", quatadexProfile},
        {"QUATADEX", quatadexProfile},
        {"DEMO-QUATADEX", quatadexDemoProfile},
        {"IXDEVAN", ixdevanProfile},
        {"JALTERIX", ixdevanProfile},
        {"SOLNENEX", solneNexProfile},
        {"DEMO-SOLNENEX", solneNexDemoProfile},
        {"DEMO", demoProfile},
        {"test", demoProfile},
        {"dalvador", dalvaDorProfile},
        {"norrifen", norriFenProfile},
        {"valreno", valreNoProfile},
        {"SELNEVIO", selnevioProfile},
        {"lormeza", lormeZaProfile},
        {"velvorix", velvorixProfile},
        {"ellavex", ellavexProfile},
        {"calrotra", calrotraProfile},
        {"dormevio", dormevioProfile},
        {"dorvaria", zaltaToProfile},
        {"lornevan", lorneVanProfile},
        {"soltazo", soltaZoProfile},
        {"gardevia", gardeviaProfile},
        {"gardevia-a", gardeviaProfile},
        {"gardevia-t", gardeviaProfile},
        {"gardevia-d", gardeviaProfile},
        {"evvotro", evvoTroProfile},
        {"ybd", dorneTraProfile},
        {"elnelin", elneLinProfile},
        {"dorteza", dorteZasProfile},
        {"Solbelor", solbelorProfile},
        {"solbelor-t", solbelorProfile},
        {"beldavan", beldavanProfile},
        {"decathlon", decathlonProfile},
        {"brabeto", brabetoProfile},
        {"brabeto-t", brabetoProfile},
        {"naturals", defaultWithSurveyProfile},
        {"homie", defaultWithSurveyProfile},
        {"ixronex", defaultWithSurveyProfile},
        {"prirario", defaultWithSurveyProfile},
        {"torvevik", defaultWithSurveyProfile},
        {"ralvirex", defaultWithSurveyProfile},
        {"jalvania", defaultWithSurveyProfile},
        {"quadero", defaultWithSurveyAndSignatureProfile},
        {"raltevio", defaultWithSurveyAndSignatureProfile},
        {"alvator", defaultWithSurveyAndSignatureProfile},
        {"dravitia", defaultWithSurveyAndSignatureProfile},
        {"calberen", defaultWithSurveyAndSignatureProfile},
        {"belronor", defaultWithSurveyAndSignatureProfile},
        {"dalrefen", defaultWithSurveyAndSignatureProfile},
        {"dev", defaultWithSurveyAndSignatureProfile}
    };

    /// <summary>
    /// Example: "accept-galsabex" equals the key "ACCEPT-GALSABEX" ignoring case, so a new
    /// GalsabexProfile is returned. "unknown" matches nothing, and a null domain never equals a
    /// key, so both yield a new CloudProfile. The table is scanned entry by entry rather than
    /// hashed.
    /// </summary>
    public static IEvrinorProfile Create(string domain)
    {

        // This scans every entry with a culture-sensitive, case-insensitive comparison, so
        // "ixtetor", "IXTETOR" and "Ixtetor" all pick the same profile. Under some cultures,
        // letters such as "i" and "I" may not compare equal. SingleOrDefault throws if more than
        // one key matches.
        var match = domainLookup.SingleOrDefault(profile => profile.Key.Equals(domain, StringComparison.CurrentCultureIgnoreCase));

        // With no match, SingleOrDefault returns a default KeyValuePair whose Value is null. This
        // check separates that case from a real hit.
        if (match.Value != null)
            return match.Value();

        // Unknown and null domains end here.
        return defaultProfile();
    }
}
