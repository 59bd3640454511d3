/*
 * Exposes unit-of-measure texts, such as captions, labels and descriptions for lengths, pressures,
 * temperatures, flows and similar quantities, as static string properties fetched through a
 * resource manager. Every property goes through the lazily created ResourceManager and passes the
 * shared resourceCulture, so the manager and the culture are the only state the properties share.
 * Callers may set Culture first to choose the culture used for every later read; if they never do,
 * null is passed and the manager decides. No string is cached here, so each read performs a fresh
 * lookup that reflects the current Culture.
 */
namespace VelleNix.Properties
{
    /// <summary>
    /// DebuggerNonUserCode makes the debugger step over these members by default, so stepping into
    /// a string property returns to the caller instead of stopping inside the lookup. The class has
    /// only static members, so an instance gives access to nothing, and all of its state lives in
    /// the two static fields below.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal class UnitsRes
    {
        /// <summary>
        /// Holds the manager used by every lookup in this class. It stays null until
        /// ResourceManager is first read. Every string property reads ResourceManager, so the first
        /// access to any of them triggers its creation.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// The culture passed to every GetString call. It starts null and changes only through the
        /// Culture setter. While it is null, this class makes no choice of culture and leaves that
        /// to the manager.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The CA1811 suppression silences the analyzer rule about private code that nothing calls.
        /// EditorBrowsable Advanced lets editors hide this member from ordinary completion lists.
        /// Neither attribute changes what the getter does at run time.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode"), global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager => resourceMan ?? (resourceMan = new CustomResourceManager(h.A(379511668), typeof(UnitsRes).Assembly));

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode"), global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        /// <summary>
        /// Every string property has this same shape: it reads ResourceManager, creating the
        /// manager if needed, then calls GetString with its own entry name and the current
        /// resourceCulture. Nothing is cached per property, so each read does a new lookup, and a
        /// change to Culture shows up on the next read.
        /// </summary>
        internal static string AbsoluteHumidity => ResourceManager.GetString(h.A(379514000), resourceCulture);

        /// <summary>
        /// Any parentheses in the returned text come from the stored entry. This getter adds no
        /// formatting and returns the lookup result unchanged, and GaugePressureParentheses below
        /// works the same way.
        /// </summary>
        internal static string AbsolutePressureParentheses => ResourceManager.GetString(h.A(379514043), resourceCulture);

        internal static string Altitude => ResourceManager.GetString(h.A(379514073), resourceCulture);

        /// <summary>
        /// AltitudeFtDesc and AltitudeMetersDesc are two independent lookups. Nothing here chooses
        /// between feet and meters, so the caller decides which text to show.
        /// </summary>
        internal static string AltitudeFtDesc => ResourceManager.GetString(h.A(379514088), resourceCulture);

        internal static string AltitudeMetersDesc => ResourceManager.GetString(h.A(379514101), resourceCulture);

        /// <summary>
        /// Desc and Label members are separate entries fetched by separate calls. Editing the text
        /// of one entry does not change its partner. No code here falls back from one to the other.
        /// </summary>
        internal static string AmpsDesc => ResourceManager.GetString(h.A(379513882), resourceCulture);

        internal static string AmpsLabel => ResourceManager.GetString(h.A(379513901), resourceCulture);

        internal static string Angle => ResourceManager.GetString(h.A(379513917), resourceCulture);

        internal static string AtmospheresDesc => ResourceManager.GetString(h.A(379513905), resourceCulture);

        internal static string AtmospheresLabel => ResourceManager.GetString(h.A(379513947), resourceCulture);

        /// <summary>
        /// BarAbsoluteDesc and BarGaugeDesc are distinct descriptions, while the class offers one
        /// BarLabel that both can use. The PSI members further down are split the same way.
        /// </summary>
        internal static string BarAbsoluteDesc => ResourceManager.GetString(h.A(379513954), resourceCulture);

        internal static string BarGaugeDesc => ResourceManager.GetString(h.A(379514252), resourceCulture);

        internal static string BarLabel => ResourceManager.GetString(h.A(379514267), resourceCulture);

        internal static string BritishThermalUnitsDesc => ResourceManager.GetString(h.A(379514282), resourceCulture);

        internal static string BritishThermalUnitsLabel => ResourceManager.GetString(h.A(379514316), resourceCulture);

        /// <summary>
        /// The properties are laid out in name order without regard to case, which is why the BTU
        /// members come after BritishThermalUnitsLabel. The order has no effect at run time, since
        /// each property resolves its entry on its own.
        /// </summary>
        internal static string BTUPerHourDesc => ResourceManager.GetString(h.A(379514351), resourceCulture);

        internal static string BTUPerHourLabel => ResourceManager.GetString(h.A(379514360), resourceCulture);

        internal static string BTUPerMinuteDesc => ResourceManager.GetString(h.A(379514114), resourceCulture);

        internal static string BTUPerMinuteLabel => ResourceManager.GetString(h.A(379514157), resourceCulture);

        internal static string BTUPerSecondDesc => ResourceManager.GetString(h.A(379514165), resourceCulture);

        internal static string BTUPerSecondLabel => ResourceManager.GetString(h.A(379514204), resourceCulture);

        internal static string CaloriesDesc => ResourceManager.GetString(h.A(379514212), resourceCulture);

        internal static string CaloriesLabel => ResourceManager.GetString(h.A(379514227), resourceCulture);

        internal static string CaloriesPerSecondDesc => ResourceManager.GetString(h.A(379514527), resourceCulture);

        internal static string CaloriesPerSecondLabel => ResourceManager.GetString(h.A(379514531), resourceCulture);

        internal static string CentimetersDesc => ResourceManager.GetString(h.A(379514564), resourceCulture);

        internal static string CentimetersLabel => ResourceManager.GetString(h.A(379514606), resourceCulture);

        internal static string CentimetersOfRainDesc => ResourceManager.GetString(h.A(379514617), resourceCulture);

        internal static string CentimetersOfRainLabel => ResourceManager.GetString(h.A(379514397), resourceCulture);

        internal static string CentimetersOfWaterDesc => ResourceManager.GetString(h.A(379514430), resourceCulture);

        /// <summary>
        /// CO2 has no Desc or Label suffix but uses the identical lookup. The suffixes exist only
        /// in the member names, and the code treats every property alike.
        /// </summary>
        internal static string CO2 => ResourceManager.GetString(h.A(379491296), resourceCulture);

        internal static string CubicFeetDesc => ResourceManager.GetString(h.A(379514435), resourceCulture);

        internal static string CubicFeetLabel => ResourceManager.GetString(h.A(379514479), resourceCulture);

        internal static string CubicInchesDesc => ResourceManager.GetString(h.A(379514488), resourceCulture);

        internal static string CubicInchesLabel => ResourceManager.GetString(h.A(379514754), resourceCulture);

        internal static string CubicMetersDesc => ResourceManager.GetString(h.A(379514797), resourceCulture);

        internal static string CubicMetersLabel => ResourceManager.GetString(h.A(379514807), resourceCulture);

        internal static string CubicMetersPerSecondDesc => ResourceManager.GetString(h.A(379514846), resourceCulture);

        internal static string CubicMetersPerSecondLabel => ResourceManager.GetString(h.A(379514849), resourceCulture);

        /// <summary>
        /// The Celsius members do not share a stem: the description is DegreesCelsiusDesc while the
        /// label is DegreesCLabel. The Fahrenheit members follow the same pattern, so callers must
        /// use the exact member names rather than build them from a common prefix.
        /// </summary>
        internal static string DegreesCelsiusDesc => ResourceManager.GetString(h.A(379514625), resourceCulture);

        internal static string DegreesCLabel => ResourceManager.GetString(h.A(379514662), resourceCulture);

        internal static string DegreesDesc => ResourceManager.GetString(h.A(379514674), resourceCulture);

        internal static string DegreesFahrenheitDesc => ResourceManager.GetString(h.A(379514688), resourceCulture);

        internal static string DegreesFLabel => ResourceManager.GetString(h.A(379514724), resourceCulture);

        internal static string DegreesLabel => ResourceManager.GetString(h.A(379514736), resourceCulture);

        internal static string DegreesRankineDesc => ResourceManager.GetString(h.A(379512991), resourceCulture);

        internal static string DegreesRankineLabel => ResourceManager.GetString(h.A(379512996), resourceCulture);

        /// <summary>
        /// DewPoint is a caption on its own. The four dew point descriptions that follow each fetch
        /// their own entry, and the class links them only by their names.
        /// </summary>
        internal static string DewPoint => ResourceManager.GetString(h.A(379513034), resourceCulture);

        internal static string DewPointCelsiusDesc => ResourceManager.GetString(h.A(379513053), resourceCulture);

        internal static string DewPointFahrenheitDesc => ResourceManager.GetString(h.A(379513059), resourceCulture);

        internal static string DewPointKelvinDesc => ResourceManager.GetString(h.A(379512836), resourceCulture);

        internal static string DewPointRankineDesc => ResourceManager.GetString(h.A(379512877), resourceCulture);

        internal static string ElectronvoltsDesc => ResourceManager.GetString(h.A(379512883), resourceCulture);

        internal static string ElectronvoltsLabel => ResourceManager.GetString(h.A(379512923), resourceCulture);

        internal static string Energy => ResourceManager.GetString(h.A(379512928), resourceCulture);

        internal static string FeetDesc => ResourceManager.GetString(h.A(379512949), resourceCulture);

        internal static string FeetLabel => ResourceManager.GetString(h.A(379513220), resourceCulture);

        internal static string FeetOfRainDesc => ResourceManager.GetString(h.A(379513236), resourceCulture);

        internal static string FeetOfRainLabel => ResourceManager.GetString(h.A(379513249), resourceCulture);

        internal static string FeetOfWaterDesc => ResourceManager.GetString(h.A(379513291), resourceCulture);

        internal static string FeetPerSecondDesc => ResourceManager.GetString(h.A(379513301), resourceCulture);

        internal static string FeetPerSecondLabel => ResourceManager.GetString(h.A(379513341), resourceCulture);

        /// <summary>
        /// Captions such as Flow, Force, Length, Mass and Power are ordinary string lookups, just
        /// like the unit entries. None of them lists or groups units; any grouping is up to the
        /// callers.
        /// </summary>
        internal static string Flow => ResourceManager.GetString(h.A(379505937), resourceCulture);

        internal static string FootPoundForcePerHourDesc => ResourceManager.GetString(h.A(379513090), resourceCulture);

        internal static string FootPoundForcePerHourLabel => ResourceManager.GetString(h.A(379513122), resourceCulture);

        internal static string FootPoundForcePerMinuteDesc => ResourceManager.GetString(h.A(379513155), resourceCulture);

        internal static string FootPoundForcePerMinuteLabel => ResourceManager.GetString(h.A(379513185), resourceCulture);

        internal static string FootPoundForcePerSecondDesc => ResourceManager.GetString(h.A(379513500), resourceCulture);

        internal static string FootPoundForcePerSecondLabel => ResourceManager.GetString(h.A(379513530), resourceCulture);

        internal static string FootPoundsDesc => ResourceManager.GetString(h.A(379513561), resourceCulture);

        internal static string FootPoundsLabel => ResourceManager.GetString(h.A(379513570), resourceCulture);

        internal static string Force => ResourceManager.GetString(h.A(379513356), resourceCulture);

        internal static string GallonsDesc => ResourceManager.GetString(h.A(379513344), resourceCulture);

        internal static string GallonsLabel => ResourceManager.GetString(h.A(379513390), resourceCulture);

        internal static string GallonsPerHourDesc => ResourceManager.GetString(h.A(379513405), resourceCulture);

        internal static string GallonsPerHourLabel => ResourceManager.GetString(h.A(379513410), resourceCulture);

        internal static string GallonsPerMinuteDesc => ResourceManager.GetString(h.A(379513448), resourceCulture);

        internal static string GallonsPerMinuteLabel => ResourceManager.GetString(h.A(379513743), resourceCulture);

        internal static string GaugePressureParentheses => ResourceManager.GetString(h.A(379513747), resourceCulture);

        internal static string GradiansDesc => ResourceManager.GetString(h.A(379513778), resourceCulture);

        internal static string GradiansLabel => ResourceManager.GetString(h.A(379513793), resourceCulture);

        internal static string GramsDesc => ResourceManager.GetString(h.A(379513837), resourceCulture);

        /// <summary>
        /// GramsForceDesc and GramsDesc are separate entries for force and for mass. The same pairs
        /// of member names, with and without Force, recur for kilograms, milligrams, ounces, pounds
        /// and tons.
        /// </summary>
        internal static string GramsForceDesc => ResourceManager.GetString(h.A(379513853), resourceCulture);

        internal static string GramsForceLabel => ResourceManager.GetString(h.A(379513606), resourceCulture);

        internal static string GramsLabel => ResourceManager.GetString(h.A(379513616), resourceCulture);

        internal static string GravitiesDesc => ResourceManager.GetString(h.A(379513633), resourceCulture);

        internal static string GravitiesLabel => ResourceManager.GetString(h.A(379513677), resourceCulture);

        internal static string HectopascalsDesc => ResourceManager.GetString(h.A(379513686), resourceCulture);

        internal static string HectopascalsLabel => ResourceManager.GetString(h.A(379513697), resourceCulture);

        internal static string HorsepowerDesc => ResourceManager.GetString(h.A(379458697), resourceCulture);

        internal static string HorsepowerLabel => ResourceManager.GetString(h.A(379458706), resourceCulture);

        internal static string InchesDesc => ResourceManager.GetString(h.A(379458748), resourceCulture);

        internal static string InchesLabel => ResourceManager.GetString(h.A(379458765), resourceCulture);

        internal static string InchesOfMercuryDesc => ResourceManager.GetString(h.A(379458779), resourceCulture);

        internal static string InchesOfMercuryLabel => ResourceManager.GetString(h.A(379458785), resourceCulture);

        internal static string InchesOfRainDesc => ResourceManager.GetString(h.A(379458564), resourceCulture);

        internal static string InchesOfRainPerHourDesc => ResourceManager.GetString(h.A(379458607), resourceCulture);

        internal static string InchesOfRainPerHourLabel => ResourceManager.GetString(h.A(379458609), resourceCulture);

        internal static string InchesOfRainPerMinuteDesc => ResourceManager.GetString(h.A(379458640), resourceCulture);

        internal static string InchesOfRainPerMinuteLabel => ResourceManager.GetString(h.A(379458672), resourceCulture);

        internal static string InchesOfRainPerSecondDesc => ResourceManager.GetString(h.A(379458961), resourceCulture);

        internal static string InchesOfRainPerSecondLabel => ResourceManager.GetString(h.A(379458993), resourceCulture);

        internal static string InchesOfWaterDesc => ResourceManager.GetString(h.A(379459054), resourceCulture);

        internal static string InchesOfWaterLabel => ResourceManager.GetString(h.A(379459062), resourceCulture);

        internal static string InchPoundsDesc => ResourceManager.GetString(h.A(379458847), resourceCulture);

        internal static string InchPoundsLabel => ResourceManager.GetString(h.A(379458856), resourceCulture);

        internal static string JoulesDesc => ResourceManager.GetString(h.A(379458866), resourceCulture);

        internal static string JoulesLabel => ResourceManager.GetString(h.A(379458883), resourceCulture);

        internal static string KelvinDesc => ResourceManager.GetString(h.A(379458897), resourceCulture);

        internal static string KelvinLabel => ResourceManager.GetString(h.A(379458942), resourceCulture);

        internal static string KilocaloriesDesc => ResourceManager.GetString(h.A(379459212), resourceCulture);

        internal static string KilocaloriesLabel => ResourceManager.GetString(h.A(379459223), resourceCulture);

        internal static string KilogramsDesc => ResourceManager.GetString(h.A(379459263), resourceCulture);

        internal static string KilogramsForceDesc => ResourceManager.GetString(h.A(379459275), resourceCulture);

        internal static string KilogramsForceLabel => ResourceManager.GetString(h.A(379459280), resourceCulture);

        internal static string KilogramsLabel => ResourceManager.GetString(h.A(379459318), resourceCulture);

        internal static string KilogramsPerSquareCentimeterDesc => ResourceManager.GetString(h.A(379459075), resourceCulture);

        internal static string KilogramsPerSquareCentimeterLabel => ResourceManager.GetString(h.A(379459130), resourceCulture);

        internal static string KilojoulesDesc => ResourceManager.GetString(h.A(379459154), resourceCulture);

        internal static string KilojoulesLabel => ResourceManager.GetString(h.A(379459199), resourceCulture);

        internal static string KilometersDesc => ResourceManager.GetString(h.A(379459465), resourceCulture);

        internal static string KilometersLabel => ResourceManager.GetString(h.A(379459474), resourceCulture);

        internal static string KilometersPerHourDesc => ResourceManager.GetString(h.A(379459516), resourceCulture);

        internal static string KilometersPerHourLabel => ResourceManager.GetString(h.A(379459520), resourceCulture);

        internal static string KilopascalsDesc => ResourceManager.GetString(h.A(379459557), resourceCulture);

        internal static string KilopascalsLabel => ResourceManager.GetString(h.A(379459343), resourceCulture);

        internal static string KilowattHoursDesc => ResourceManager.GetString(h.A(379459350), resourceCulture);

        internal static string KilowattHoursLabel => ResourceManager.GetString(h.A(379459390), resourceCulture);

        internal static string KilowattsDesc => ResourceManager.GetString(h.A(379459399), resourceCulture);

        internal static string KilowattsLabel => ResourceManager.GetString(h.A(379459411), resourceCulture);

        internal static string KnotsDesc => ResourceManager.GetString(h.A(379459452), resourceCulture);

        internal static string KnotsLabel => ResourceManager.GetString(h.A(379457676), resourceCulture);

        internal static string Length => ResourceManager.GetString(h.A(379457693), resourceCulture);

        /// <summary>
        /// Lethality, LethalityDesc and LethalityLabel are three distinct lookups. Reading all
        /// three costs three GetString calls that use the same culture.
        /// </summary>
        internal static string Lethality => ResourceManager.GetString(h.A(379457710), resourceCulture);

        internal static string LethalityDesc => ResourceManager.GetString(h.A(379457726), resourceCulture);

        internal static string LethalityLabel => ResourceManager.GetString(h.A(379457738), resourceCulture);

        internal static string LitersDesc => ResourceManager.GetString(h.A(379457751), resourceCulture);

        internal static string LitersLabel => ResourceManager.GetString(h.A(379457764), resourceCulture);

        internal static string LitersPerMinuteDesc => ResourceManager.GetString(h.A(379457778), resourceCulture);

        internal static string LitersPerMinuteLabel => ResourceManager.GetString(h.A(379457560), resourceCulture);

        internal static string Mass => ResourceManager.GetString(h.A(379457599), resourceCulture);

        internal static string MegapascalsDesc => ResourceManager.GetString(h.A(379457586), resourceCulture);

        internal static string MegapascalsLabel => ResourceManager.GetString(h.A(379457628), resourceCulture);

        internal static string MeterKilogramsDesc => ResourceManager.GetString(h.A(379457639), resourceCulture);

        internal static string MeterKilogramsLabel => ResourceManager.GetString(h.A(379457932), resourceCulture);

        internal static string MetersDesc => ResourceManager.GetString(h.A(379457938), resourceCulture);

        internal static string MetersLabel => ResourceManager.GetString(h.A(379457955), resourceCulture);

        internal static string MetersOfRainDesc => ResourceManager.GetString(h.A(379457969), resourceCulture);

        internal static string MetersOfWaterDesc => ResourceManager.GetString(h.A(379458008), resourceCulture);

        internal static string MetersOfWaterLabel => ResourceManager.GetString(h.A(379458016), resourceCulture);

        internal static string MetersPerSecondDesc => ResourceManager.GetString(h.A(379457801), resourceCulture);

        internal static string MetersPerSecondLabel => ResourceManager.GetString(h.A(379457839), resourceCulture);

        internal static string MicroampsDesc => ResourceManager.GetString(h.A(379457842), resourceCulture);

        internal static string MicroampsLabel => ResourceManager.GetString(h.A(379457886), resourceCulture);

        internal static string MicrogravitiesDesc => ResourceManager.GetString(h.A(379457899), resourceCulture);

        internal static string MicrogravitiesLabel => ResourceManager.GetString(h.A(379457904), resourceCulture);

        internal static string MicrostrainDesc => ResourceManager.GetString(h.A(379458198), resourceCulture);

        internal static string MicrostrainLabel => ResourceManager.GetString(h.A(379458208), resourceCulture);

        internal static string MicrovoltsDesc => ResourceManager.GetString(h.A(379458251), resourceCulture);

        internal static string MicrovoltsLabel => ResourceManager.GetString(h.A(379458260), resourceCulture);

        internal static string MilesDesc => ResourceManager.GetString(h.A(379458302), resourceCulture);

        internal static string MilesLabel => ResourceManager.GetString(h.A(379458062), resourceCulture);

        internal static string MilesPerHourDesc => ResourceManager.GetString(h.A(379458079), resourceCulture);

        internal static string MilesPerHourLabel => ResourceManager.GetString(h.A(379458086), resourceCulture);

        internal static string MilliampsDesc => ResourceManager.GetString(h.A(379458126), resourceCulture);

        internal static string MilliampsLabel => ResourceManager.GetString(h.A(379458138), resourceCulture);

        internal static string MillibarDesc => ResourceManager.GetString(h.A(379458151), resourceCulture);

        internal static string MillibarLabel => ResourceManager.GetString(h.A(379458162), resourceCulture);

        internal static string MilligramsDesc => ResourceManager.GetString(h.A(379458462), resourceCulture);

        internal static string MilligramsForceDesc => ResourceManager.GetString(h.A(379458475), resourceCulture);

        internal static string MilligramsForceLabel => ResourceManager.GetString(h.A(379458481), resourceCulture);

        internal static string MilligramsLabel => ResourceManager.GetString(h.A(379458516), resourceCulture);

        internal static string MillimetersDesc => ResourceManager.GetString(h.A(379458558), resourceCulture);

        internal static string MillimetersLabel => ResourceManager.GetString(h.A(379458312), resourceCulture);

        internal static string MillimetersOfMercuryDesc => ResourceManager.GetString(h.A(379458323), resourceCulture);

        internal static string MillimetersOfMercuryLabel => ResourceManager.GetString(h.A(379458354), resourceCulture);

        internal static string MillimetersOfRainDesc => ResourceManager.GetString(h.A(379458386), resourceCulture);

        internal static string MillimetersOfRainLabel => ResourceManager.GetString(h.A(379458422), resourceCulture);

        /// <summary>
        /// The per-hour, per-minute and per-second rain rate members fetch separate texts. No rate
        /// conversion happens here; only the wording is fetched.
        /// </summary>
        internal static string MillimetersOfRainPerHourDesc => ResourceManager.GetString(h.A(379460763), resourceCulture);

        internal static string MillimetersOfRainPerHourLabel => ResourceManager.GetString(h.A(379460790), resourceCulture);

        internal static string MillimetersOfRainPerMinuteDesc => ResourceManager.GetString(h.A(379460818), resourceCulture);

        internal static string MillimetersOfRainPerMinuteLabel => ResourceManager.GetString(h.A(379460623), resourceCulture);

        internal static string MillimetersOfRainPerSecondDesc => ResourceManager.GetString(h.A(379460649), resourceCulture);

        internal static string MillimetersOfRainPerSecondLabel => ResourceManager.GetString(h.A(379460674), resourceCulture);

        internal static string MillimetersOfWaterDesc => ResourceManager.GetString(h.A(379460732), resourceCulture);

        internal static string MillivoltsDesc => ResourceManager.GetString(h.A(379460993), resourceCulture);

        internal static string MillivoltsLabel => ResourceManager.GetString(h.A(379461034), resourceCulture);

        internal static string MilliwattsDesc => ResourceManager.GetString(h.A(379461044), resourceCulture);

        internal static string MilliwattsLabel => ResourceManager.GetString(h.A(379461057), resourceCulture);

        internal static string MilsOfRainDesc => ResourceManager.GetString(h.A(379461099), resourceCulture);

        internal static string MilsOfRainLabel => ResourceManager.GetString(h.A(379461108), resourceCulture);

        internal static string MilsOfWaterDesc => ResourceManager.GetString(h.A(379460894), resourceCulture);

        internal static string MilsOfWaterLabel => ResourceManager.GetString(h.A(379460904), resourceCulture);

        internal static string NauticalMilesDesc => ResourceManager.GetString(h.A(379460915), resourceCulture);

        internal static string NauticalMilesLabel => ResourceManager.GetString(h.A(379460955), resourceCulture);

        internal static string NewtonMetersDesc => ResourceManager.GetString(h.A(379460960), resourceCulture);

        internal static string NewtonMetersLabel => ResourceManager.GetString(h.A(379461259), resourceCulture);

        internal static string NewtonsDesc => ResourceManager.GetString(h.A(379461267), resourceCulture);

        internal static string NewtonsLabel => ResourceManager.GetString(h.A(379461281), resourceCulture);

        internal static string OuncesDesc => ResourceManager.GetString(h.A(379461324), resourceCulture);

        internal static string OuncesForceDesc => ResourceManager.GetString(h.A(379461341), resourceCulture);

        internal static string OuncesForceLabel => ResourceManager.GetString(h.A(379461351), resourceCulture);

        internal static string OuncesLabel => ResourceManager.GetString(h.A(379461134), resourceCulture);

        internal static string PascalsDesc => ResourceManager.GetString(h.A(379461148), resourceCulture);

        internal static string PascalsLabel => ResourceManager.GetString(h.A(379461162), resourceCulture);

        internal static string Pasteurization => ResourceManager.GetString(h.A(379461177), resourceCulture);

        internal static string PercentDesc => ResourceManager.GetString(h.A(379461186), resourceCulture);

        /// <summary>
        /// C# names are case-sensitive, so this member must be written as pH exactly, and PH would
        /// not compile against this class. Apart from its name, the getter behaves like every
        /// other.
        /// </summary>
        internal static string pH => ResourceManager.GetString(h.A(379505931), resourceCulture);

        internal static string pHVoltage => ResourceManager.GetString(h.A(379461200), resourceCulture);

        internal static string PoundFeetDesc => ResourceManager.GetString(h.A(379461216), resourceCulture);

        internal static string PoundFeetLabel => ResourceManager.GetString(h.A(379461516), resourceCulture);

        internal static string PoundInchesDesc => ResourceManager.GetString(h.A(379461529), resourceCulture);

        internal static string PoundInchesLabel => ResourceManager.GetString(h.A(379461539), resourceCulture);

        internal static string PoundsDesc => ResourceManager.GetString(h.A(379461578), resourceCulture);

        internal static string PoundsForceDesc => ResourceManager.GetString(h.A(379461595), resourceCulture);

        internal static string PoundsForceLabel => ResourceManager.GetString(h.A(379461605), resourceCulture);

        internal static string PoundsLabel => ResourceManager.GetString(h.A(379461388), resourceCulture);

        internal static string Power => ResourceManager.GetString(h.A(379461402), resourceCulture);

        internal static string PPMDesc => ResourceManager.GetString(h.A(379461422), resourceCulture);

        /// <summary>
        /// PSIAbsoluteDesc and PSIGaugeDesc can both use PSILabel, mirroring the bar members.
        /// WaterPSIDesc further down is a separate description entry.
        /// </summary>
        internal static string PSIAbsoluteDesc => ResourceManager.GetString(h.A(379461408), resourceCulture);

        internal static string PSIGaugeDesc => ResourceManager.GetString(h.A(379461450), resourceCulture);

        internal static string PSILabel => ResourceManager.GetString(h.A(379461465), resourceCulture);

        internal static string RadiansDesc => ResourceManager.GetString(h.A(379461480), resourceCulture);

        internal static string RadiansLabel => ResourceManager.GetString(h.A(379461494), resourceCulture);

        /// <summary>
        /// Rainfall and RainfallRate are separate captions, and each one is fetched again on every
        /// read.
        /// </summary>
        internal static string Rainfall => ResourceManager.GetString(h.A(379496577), resourceCulture);

        internal static string RainfallRate => ResourceManager.GetString(h.A(379459717), resourceCulture);

        internal static string RelativeHumidityDesc => ResourceManager.GetString(h.A(379459728), resourceCulture);

        internal static string RelativeHumidityLabel => ResourceManager.GetString(h.A(379459767), resourceCulture);

        internal static string Resistance => ResourceManager.GetString(h.A(379459803), resourceCulture);

        internal static string RevolutionsDesc => ResourceManager.GetString(h.A(379459816), resourceCulture);

        internal static string RevolutionsLabel => ResourceManager.GetString(h.A(379459826), resourceCulture);

        internal static string Shock => ResourceManager.GetString(h.A(379498362), resourceCulture);

        internal static string Strain => ResourceManager.GetString(h.A(379459613), resourceCulture);

        internal static string StrainLabel => ResourceManager.GetString(h.A(379459630), resourceCulture);

        /// <summary>
        /// Any lowercase form of this text is whatever the stored entry holds. The getter performs
        /// no case conversion, and WaterLevelLowercase works the same way.
        /// </summary>
        internal static string ThermocoupleTemperatureLowercase => ResourceManager.GetString(h.A(379459644), resourceCulture);

        internal static string TonsDesc => ResourceManager.GetString(h.A(379459671), resourceCulture);

        internal static string TonsForceDesc => ResourceManager.GetString(h.A(379459686), resourceCulture);

        internal static string TonsForceLabel => ResourceManager.GetString(h.A(379459698), resourceCulture);

        internal static string TonsLabel => ResourceManager.GetString(h.A(379459999), resourceCulture);

        internal static string Torque => ResourceManager.GetString(h.A(379460015), resourceCulture);

        internal static string TorrDesc => ResourceManager.GetString(h.A(379460000), resourceCulture);

        internal static string Velocity => ResourceManager.GetString(h.A(379491180), resourceCulture);

        internal static string VoltsDesc => ResourceManager.GetString(h.A(379460019), resourceCulture);

        internal static string VoltsLabel => ResourceManager.GetString(h.A(379460035), resourceCulture);

        internal static string Volume => ResourceManager.GetString(h.A(379460048), resourceCulture);

        internal static string WaterActivityDesc => ResourceManager.GetString(h.A(379460069), resourceCulture);

        internal static string WaterActivityLabel => ResourceManager.GetString(h.A(379459853), resourceCulture);

        internal static string WaterLevelLowercase => ResourceManager.GetString(h.A(379459858), resourceCulture);

        internal static string WaterPSIDesc => ResourceManager.GetString(h.A(379459896), resourceCulture);

        /// <summary>
        /// The water vapour concentration members follow the same Desc and Label pattern. Each one
        /// goes through the shared manager and the current culture on every read.
        /// </summary>
        internal static string WaterVaporConcentrationDesc => ResourceManager.GetString(h.A(379459911), resourceCulture);

        internal static string WaterVaporConcentrationLabel => ResourceManager.GetString(h.A(379459941), resourceCulture);

        internal static string WattsDesc => ResourceManager.GetString(h.A(379460224), resourceCulture);

        internal static string WattsLabel => ResourceManager.GetString(h.A(379460240), resourceCulture);

        internal static string YardsDesc => ResourceManager.GetString(h.A(379460257), resourceCulture);

        /// <summary>
        /// A new unit text follows the same one-line form: a static getter that passes its own
        /// entry name and resourceCulture to GetString. Keep each property matched to its entry,
        /// because the getter only forwards whatever the lookup yields.
        /// </summary>
        internal static string YardsLabel => ResourceManager.GetString(h.A(379460273), resourceCulture);
    }
}
