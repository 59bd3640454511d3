namespace VelleNix.Units
{
    /// <summary>
    /// Unit that channel is logged in.
    /// </summary>
    public enum UnitBase
    {
        /// <summary>
        /// Values are explicit and grouped by quantity, most blocks starting on a multiple of ten,
        /// so adding a member never shifts another. A new unit takes a free number inside its
        /// quantity's block.
        /// </summary>
        None = 0,                                                                                                       //N/A
        /// <summary>
        /// Pulses and State share the low numbers with None rather than having a block of ten.
        /// UnitType.Pulses and UnitType.State have different values (30 and 29).
        /// </summary>
        Pulses = 1,                                                                                                     //pulses (pulsecount) 
        State = 2,                                                                                                      //state

        //Temperature Units
        K = 10,                                                                                                         //° Kelvin
        DegreesC = 11,                                                                                                  //° Celsius
        DegreesR = 12,                                                                                                  //° Rankine
        DegreesF = 13,                                                                                                  //° Fahrenheit

        //Humidity Units
        PercentRH = 20,                                                                                                 //Percent (%) RH
        WaterActivity = 21,                                                                                             //Water activity Aw
        /// <summary>
        /// Humidity uses 20 to 22 and dew point 23 to 26 within the same ten, leaving only 27 to 29
        /// free before thermocouple voltage at 30.
        /// </summary>
        WaterVaporConc = 22,                                                                                            //g/m3 concentration
        
        //DewPoint Units
        DewPointK = 23,                                                                                                 //Dew point ° Kelvin
        /// <summary>
        /// The dew point block repeats the temperature order Kelvin, Celsius, Rankine, Fahrenheit,
        /// so each dew point unit is its temperature unit plus 13, e.g. DegreesC 11 gives
        /// DewPointDegreesC 24.
        /// </summary>
        DewPointDegreesC = 24,                                                                                          //Dew point ° Celsius
        DewPointDegreesR = 25,                                                                                          //Dew point ° Rankine
        DewPointDegreesF = 26,                                                                                          //Dew point ° Fahrenheit

        //ThermocoupleVoltage - Tension
        TCVolts = 30,                                                                                                   //Volts DC (Thermocouple)
        /// <summary>
        /// Thermocouple voltage keeps the volts, millivolts, microvolts order of Voltage, so each
        /// TC unit is the plain voltage unit minus 10, e.g. TCMillivolts 31 and Millivolts 41.
        /// Current at 50 to 52 follows the same order.
        /// </summary>
        TCMillivolts = 31,                                                                                              //Millivolts DC (Thermocouple)
        TCMicrovolts = 32,                                                                                              //Microvolts DC (Thermocouple)

        //Voltage - Tension
        Volts = 40,                                                                                                     //Volts DC/AC
        Millivolts = 41,                                                                                                //Millivolts DC/AC
        Microvolts = 42,                                                                                                //Microvolts DC/AC

        //Current - Electric Current
        Amperes = 50,                                                                                                   //Amperes DC/AC
        Milliamperes = 51,                                                                                              //Milliamperes DC/AC
        Microamperes = 52,                                                                                              //Microamperes DC/AC

        //Pressure
        PSIA = 60,                                                                                                      //lb/in² (PSI)
        /// <summary>
        /// For 60 to 71, each gauge unit is its absolute unit plus 20, e.g. PSIA 60 and PSIG 80.
        /// The member names do not always match across the pair (MillibarA and MillibarsG,
        /// HectopascalsA and HectoPascalsG).
        /// </summary>
        BarsA = 61,                                                                                                     //Bars
        MillibarA = 62,                                                                                                 //Millibar
        AtmospheresA = 63,                                                                                              //Atmospheres
        TorrA = 64,                                                                                                     //Torr
        PascalsA = 65,                                                                                                  //Pascals (N/m²)
        KiloPascalsA = 66,                                                                                              //Kilopascals (x 10³ N/m²)
        MegaPascalsA = 67,                                                                                              //Megapascals (x 10^6 N/m²)
        MillimetersMercuryA = 68,                                                                                       //Millimeters of mercury
        InchesMercuryA = 69,                                                                                            //Inches of mercury
        InchesWaterA = 70,                                                                                              //in W (inches of water)
        MetersWaterA = 71,                                                                                              //Meters of Water
        /// <summary>
        /// Altitude units sit inside the absolute pressure numbers, so a range 60 to 75 taken as
        /// absolute pressure includes altitude. Because of them, hectopascals and kgf/cm² are 74
        /// and 75 here but 92 and 93 for gauge, a gap of 18 instead of 20.
        /// </summary>
        AltitudeFeet = 72,                                                                                              //Altitude Feet
        AltitudeMeters = 73,                                                                                            //Altitude Meters
        /// <summary>
        /// Equal in size to MillibarA 62, since 1 hPa is 1 mbar, but kept as its own value.
        /// </summary>
        HectopascalsA = 74,                                                                                             //Hectopascal (mbar)
        KilogramsPerSquareCentimeterA = 75,                                                                             //Kilogram-force per square centimeter(kgf/cm²)

        //GagePressure
        PSIG = 80,                                                                                                      //lb/in² (PSI)
        BarsG = 81,                                                                                                     //Bars
        MillibarsG = 82,                                                                                                //Millibar units
        AtmospheresG = 83,                                                                                              //Atmospheres
        TorrG = 84,                                                                                                     //Torr
        PascalsG = 85,                                                                                                  //Pascals (N/m²)
        KiloPascalsG = 86,                                                                                              //Kilopascals (x 10³ N/m²)
        MegaPascalsG = 87,                                                                                              //Megapascals (x 10^6 N/m²)
        MillimetersMercuryG = 88,                                                                                       //Millimeters of Mercury
        InchesMercuryG = 89,                                                                                            //Inches of Mercury
        InchesWaterG = 90,                                                                                              //Inches of Water Gage
        MetersWaterG = 91,                                                                                              //Meters of Water
        HectoPascalsG = 92,                                                                                             //Hectopascal (mbar)
        KilogramsPerSquareCentimeterG = 93,                                                                             //Kilogram-force per square centimeter(kgf/cm²)

        //WaterLevel
        WaterPSI = 101,                                                                                                 //Water lb/in² (PSI)
        WaterMils = 102,                                                                                                //Water mils
        WaterInches = 103,                                                                                              //Water Inches
        WaterFeet = 104,                                                                                                //Water Feet
        WaterMillimeters = 105,                                                                                         //Water Millimeters
        WaterCentimeters = 106,                                                                                         //Water Centimeters
        WaterMeters = 107,                                                                                              //Water Meters

        //Shock
        Gravities = 110,                                                                                                //gravities (g)
        /// <summary>
        /// One Gravities reading equals 1,000,000 Microgravities.
        /// </summary>
        Microgravities = 111,                                                                                           //Microgravities (micro-g)

        //TemperatureResistance
        TemperatureOhms = 120,                                                                                          //Temperature Resistance Ohms

        //pHVoltage
        pHVolts = 130,                                                                                                  //pH Voltage Volts DC
        /// <summary>
        /// Only volts and millivolts exist for pH voltage; there is no microvolt member at 132.
        /// </summary>
        pHMillivolts = 131,                                                                                             //pH Voltage Millivolts DC

        //pH
        pH = 140,                                                                                                       //pH

        //Velocity
        MetersPerSecond = 150,                                                                                          //Velocity Metres Per Second
        MilesPerHour = 151,                                                                                             //Velocity Miles Per Hour
        KilometersPerHour = 152,                                                                                        //Velocity Kilometres Per Hour
        Knots = 153,                                                                                                    //Velocity Knots
        FeetPerSecond = 154,                                                                                            //Velocity Feet Per Second

        //Flow
        CubicMetersPerSecond = 160,                                                                                     //Flow Cubic Metres Per Second
        GallonsPerMinute = 161,                                                                                         //Flow Gallons Per Minute
        GallonsPerHour = 162,                                                                                           //Flow Gallons Per Hour
        LitersPerMinute = 163,                                                                                          //Flow Litres Per Minute

        //Force
        Newtons = 170,                                                                                                  //Force Newtons
        PoundsForce = 171,                                                                                              //Force Pounds Force
        OuncesForce = 172,                                                                                              //Force Ounces Force
        KilogramsForce = 173,                                                                                           //Force Kilograms Force
        GramsForce = 174,                                                                                               //Force Grams Force
        MilligramsForce = 175,                                                                                          //Force Milligrams Force
        TonsForce = 176,                                                                                                //Force Tons Force

        //Torque
        NewtonMeters = 177,                                                                                             //Torque Newton Meters
        /// <summary>
        /// Torque starts at 177 directly after force at 176, so there is no free number for another
        /// force unit, and torque itself runs on to 180.
        /// </summary>
        FootPoundsForce = 178,                                                                                          //Torque Foot Pounds Force
        InchPoundsForce = 179,                                                                                          //Torque Inch Pounds Force
        MeterKilograms = 180,                                                                                           //Torque Meter Kilograms

        //Energy
        Joules = 190,                                                                                                   //Energy Joules
        Kilojoules = 191,                                                                                               //Energy Kilojoules
        BTU = 192,                                                                                                      //Energy British Thermal Units (BTU)
        /// <summary>
        /// Energy foot-pounds and inch-pounds need distinct names because FootPoundsForce and
        /// InchPoundsForce are already the torque units 178 and 179.
        /// </summary>
        FootPoundsEnergyForce = 193,                                                                                    //Energy Foot Pounds Force
        InchPoundsEnergyForce = 194,                                                                                    //Energy Inch Pounds Force
        Electronvolts = 195,                                                                                            //Energy Electronvolts
        Calories = 196,                                                                                                 //Energy Calories
        Kilocalories = 197,                                                                                             //Energy Kilocalories
        KilowattHours = 198,                                                                                            //Energy KW Hrs (Kilowatt-hour)

        //Power
        Watts = 210,                                                                                                    //Power Watts
        Milliwatts = 211,                                                                                               //Power milliWatts
        Kilowatts = 212,                                                                                                //Power Kilowatts
        BTUPerSecond = 213,                                                                                             //Power BTU's per second
        BTUPerMinute = 214,                                                                                             //Power BTU's per minute
        BTUPerHour = 215,                                                                                               //Power BTU's per hour
        FootPoundsPerSecond = 216,                                                                                      //Power Foot Pounds Per Second
        FootPoundsPerMinute = 217,                                                                                      //Power Foot Pounds Per Minute
        FootPoundsPerHour = 218,                                                                                        //Power Foot Pounds Per Hour
        Horsepower = 219,                                                                                               //Power Horsepower
        /// <summary>
        /// Power runs 210 to 220, spilling onto the first value of the next ten. CO2 starts at 230.
        /// </summary>
        CaloriesPerSecond = 220,                                                                                        //Power Calories Per Second

        //CO2
        PPM = 230,                                                                                                      //Parts Per Million/CO2 Concentration

        /// <summary>
        /// Percent has no trailing comment and sits in the CO2 block after PPM. It is a different
        /// value from PercentRH (20).
        /// </summary>
        Percent = 231,

        //Strain
        Strain = 240,                                                                                                   //ε
        /// <summary>
        /// Microstrain is a millionth of strain, so a reading of 0.0005 Strain is 500 Microstrain.
        /// </summary>
        Microstrain = 241,                                                                                              //με

        //Mass
        Kilograms = 250,                                                                                                //Kilograms
        Grams = 251,                                                                                                    //Grams
        Milligrams = 252,                                                                                               //Milligrams
        Ounces = 253,                                                                                                   //Ounces
        Pounds = 254,                                                                                                   //Pounds
        Tons = 255,                                                                                                     //Tons

        //Rainfall
        RainMeters = 260,                                                                                               //Meters
        /// <summary>
        /// Rainfall lists meters, inches, feet, mils, millimeters and centimeters. This order is
        /// unlike water level and length, so no fixed offset maps a unit between these blocks.
        /// </summary>
        RainInches = 261,                                                                                               //Inches
        RainFeet = 262,                                                                                                 //Feet
        RainMils = 263,                                                                                                 //Mils
        RainMillimeters = 264,                                                                                          //Millimeter
        RainCentimeters = 265,                                                                                          //Centimeter

        //Rainfall Rate
        RainMillimetersPerSecond = 270,                                                                                 //Millimeters/sec
        /// <summary>
        /// Within each length the order is per second, per minute, per hour, so the millimeter
        /// rates start at 270 and the inch rates at 273. 1 mm/min equals 60 mm/hr.
        /// </summary>
        RainMillimetersPerMinute = 271,                                                                                 //Millimeters/min
        RainMillimetersPerHour = 272,                                                                                   //Millimeters/hr
        RainInchesPerSecond = 273,                                                                                      //Inches/sec
        RainInchesPerMinute = 274,                                                                                      //Inches/min
        RainInchesPerHour = 275,                                                                                        //Inches/hr

        //Pasteurization Unit
        PasteurizationUnits = 280,                                                                                      //Pasteurization Units

        //Dimensionless
        Dimensionless = 290,                                                                                            //Dimensionless

        //Length
        Meters = 300,                                                                                                   //Meters
        /// <summary>
        /// Length has its own meter, inch and foot members apart from those of rainfall and water
        /// level (Meters 300, RainMeters 260, WaterMeters 107), so the value also tells which
        /// quantity a length belongs to.
        /// </summary>
        Kilometers = 301,                                                                                               //Kilometers
        Centimeters = 302,                                                                                              //Centimeters
        Millimeters = 303,                                                                                              //Millimeters
        Inches = 304,                                                                                                   //Inches
        Feet = 305,                                                                                                     //Feet
        Yards = 306,                                                                                                    //Yards
        Miles = 307,                                                                                                    //Miles
        NauticalMiles = 308,                                                                                            //Nautical Miles

        //Volume
        CubicMeters = 310,                                                                                              //Cubic Meters
        CubicInches = 311,                                                                                              //Cubic Inches
        CubicFeet = 312,                                                                                                //Cubic Feet
        Gallons = 313,                                                                                                  //Gallons
        Liters = 314,                                                                                                   //Liters

        //Angle
        Radians = 320,                                                                                                  //Radians
        /// <summary>
        /// Angle degrees, unrelated to the temperature members DegreesC, DegreesR and DegreesF (11
        /// to 13). One revolution is 360 degrees, 400 gradians or 2π radians.
        /// </summary>
        Degrees = 321,                                                                                                  //Degrees
        Gradians = 322,                                                                                                 //Gradians
        Revolutions = 323,                                                                                              //Revolutions
    
        /// <summary>
        /// Lethality has no trailing comment. 330 is the highest value and matches
        /// UnitType.Lethality (35) only by name.
        /// </summary>
        Lethality = 330,
    }
}
