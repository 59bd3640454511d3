using System.ComponentModel;

namespace ObdaLio.Helpers
{
    /// <summary>
    /// The page sizes of System.Printing.PageMediaSizeName, value for value, each with the text that
    /// the print dialogs show for it (read with GetDescription()).
    /// </summary>
    public enum PageMediaSizeNameDesc
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("ISO A0")]
        ISOA0 = 1,
        [Description("ISO A1")]
        ISOA1 = 2,
        [Description("ISO A10")]
        ISOA10 = 3,
        [Description("ISO A2")]
        ISOA2 = 4,
        [Description("ISO A3")]
        ISOA3 = 5,
        [Description("ISO A3 Rotated")]
        ISOA3Rotated = 6,
        [Description("ISO A3 Extra")]
        ISOA3Extra = 7,
        [Description("ISO A4")]
        ISOA4 = 8,
        [Description("ISO A4 Rotated")]
        ISOA4Rotated = 9,
        [Description("ISO A4 Extra")]
        ISOA4Extra = 10,
        [Description("ISO A5")]
        ISOA5 = 11,
        [Description("ISO A5 Rotated")]
        ISOA5Rotated = 12,
        [Description("ISO A5 Extra")]
        ISOA5Extra = 13,
        [Description("ISO A6")]
        ISOA6 = 14,
        [Description("ISO A6 Rotated")]
        ISOA6Rotated = 15,
        [Description("ISO A7")]
        ISOA7 = 16,
        [Description("ISO A8")]
        ISOA8 = 17,
        [Description("ISO A9")]
        ISOA9 = 18,
        [Description("ISO B0")]
        ISOB0 = 19,
        [Description("ISO B1")]
        ISOB1 = 20,
        [Description("ISO B10")]
        ISOB10 = 21,
        [Description("ISO B2")]
        ISOB2 = 22,
        [Description("ISO B3")]
        ISOB3 = 23,
        [Description("ISO B4")]
        ISOB4 = 24,
        [Description("ISO B4 Envelope")]
        ISOB4Envelope = 25,
        [Description("ISO B5 Envelope")]
        ISOB5Envelope = 26,
        [Description("ISO B5 Extra")]
        ISOB5Extra = 27,
        [Description("ISO B7")]
        ISOB7 = 28,
        [Description("ISO B8")]
        ISOB8 = 29,
        [Description("ISO B9")]
        ISOB9 = 30,
        [Description("ISO C0")]
        ISOC0 = 31,
        [Description("ISO C1")]
        ISOC1 = 32,
        [Description("ISO C10")]
        ISOC10 = 33,
        [Description("ISO C2")]
        ISOC2 = 34,
        [Description("ISO C3")]
        ISOC3 = 35,
        [Description("ISO C3 Envelope")]
        ISOC3Envelope = 36,
        [Description("ISO C4")]
        ISOC4 = 37,
        [Description("ISO C4 Envelope")]
        ISOC4Envelope = 38,
        [Description("ISO C5")]
        ISOC5 = 39,
        [Description("ISO C5 Envelope")]
        ISOC5Envelope = 40,
        [Description("ISO C6")]
        ISOC6 = 41,
        [Description("ISO C6 Envelope")]
        ISOC6Envelope = 42,
        [Description("ISO C6C5 Envelope")]
        ISOC6C5Envelope = 43,
        [Description("ISO C7")]
        ISOC7 = 44,
        [Description("ISO C8")]
        ISOC8 = 45,
        [Description("ISO C9")]
        ISOC9 = 46,
        [Description("ISO DLEnvelope")]
        ISODLEnvelope = 47,
        [Description("ISO DLEnvelope Rotated")]
        ISODLEnvelopeRotated = 48,
        [Description("ISO SRA3")]
        ISOSRA3 = 49,
        [Description("Japan Quadruple Hagaki Postcard")]
        JapanQuadrupleHagakiPostcard = 50,
        [Description("JIS B0")]
        JISB0 = 51,
        [Description("JIS B1")]
        JISB1 = 52,
        [Description("JIS B10")]
        JISB10 = 53,
        [Description("JIS B2")]
        JISB2 = 54,
        [Description("JIS B3")]
        JISB3 = 55,
        [Description("JIS B4")]
        JISB4 = 56,
        [Description("JIS B4 Rotated")]
        JISB4Rotated = 57,
        [Description("JIS B5")]
        JISB5 = 58,
        [Description("JIS B5 Rotated")]
        JISB5Rotated = 59,
        [Description("JIS B6")]
        JISB6 = 60,
        [Description("JIS B6 Rotated")]
        JISB6Rotated = 61,
        [Description("JIS B7")]
        JISB7 = 62,
        [Description("JIS B8")]
        JISB8 = 63,
        [Description("JIS B9")]
        JISB9 = 64,
        [Description("Japan Chou 3 Envelope")]
        JapanChou3Envelope = 65,
        [Description("Japan Chou 3 Envelope Rotated")]
        JapanChou3EnvelopeRotated = 66,
        [Description("Japan Chou 4 Envelope")]
        JapanChou4Envelope = 67,
        [Description("Japan Chou 4 Envelope Rotated")]
        JapanChou4EnvelopeRotated = 68,
        [Description("Japan Hagaki Postcard")]
        JapanHagakiPostcard = 69,
        [Description("Japan Hagaki Postcard Rotated")]
        JapanHagakiPostcardRotated = 70,
        [Description("Japan Kaku 2 Envelope")]
        JapanKaku2Envelope = 71,
        [Description("Japan Kaku 2 Envelope Rotated")]
        JapanKaku2EnvelopeRotated = 72,
        [Description("Japan Kaku 3 Envelope")]
        JapanKaku3Envelope = 73,
        [Description("Japan Kaku 3 Envelope Rotated")]
        JapanKaku3EnvelopeRotated = 74,
        [Description("Japan You 4 Envelope")]
        JapanYou4Envelope = 75,
        [Description("North America 10x 11")]
        NorthAmerica10x11 = 76,
        [Description("North America 10x 14")]
        NorthAmerica10x14 = 77,
        [Description("North America 11x 17")]
        NorthAmerica11x17 = 78,
        [Description("North America 9x 11")]
        NorthAmerica9x11 = 79,
        [Description("North America Architecture ASheet")]
        NorthAmericaArchitectureASheet = 80,
        [Description("North America Architecture BSheet")]
        NorthAmericaArchitectureBSheet = 81,
        [Description("North America Architecture CSheet")]
        NorthAmericaArchitectureCSheet = 82,
        [Description("North America Architecture DSheet")]
        NorthAmericaArchitectureDSheet = 83,
        [Description("North America Architecture ESheet")]
        NorthAmericaArchitectureESheet = 84,
        [Description("North America CSheet")]
        NorthAmericaCSheet = 85,
        [Description("North America DSheet")]
        NorthAmericaDSheet = 86,
        [Description("North America ESheet")]
        NorthAmericaESheet = 87,
        [Description("North America Executive")]
        NorthAmericaExecutive = 88,
        [Description("North America German Legal Fanfold")]
        NorthAmericaGermanLegalFanfold = 89,
        [Description("North America German Standard Fanfold")]
        NorthAmericaGermanStandardFanfold = 90,
        [Description("North America Legal")]
        NorthAmericaLegal = 91,
        [Description("North America Legal Extra")]
        NorthAmericaLegalExtra = 92,
        [Description("North America Letter")]
        NorthAmericaLetter = 93,
        [Description("North America Letter Rotated")]
        NorthAmericaLetterRotated = 94,
        [Description("North America Letter Extra")]
        NorthAmericaLetterExtra = 95,
        [Description("North America Letter Plus")]
        NorthAmericaLetterPlus = 96,
        [Description("North America Monarch Envelope")]
        NorthAmericaMonarchEnvelope = 97,
        [Description("North America Note")]
        NorthAmericaNote = 98,
        [Description("North America Number 10 Envelope")]
        NorthAmericaNumber10Envelope = 99,
        [Description("North America Number 10 Envelope Rotated")]
        NorthAmericaNumber10EnvelopeRotated = 100,
        [Description("North America Number 9 Envelope")]
        NorthAmericaNumber9Envelope = 101,
        [Description("North America Number 11 Envelope")]
        NorthAmericaNumber11Envelope = 102,
        [Description("North America Number 12 Envelope")]
        NorthAmericaNumber12Envelope = 103,
        [Description("North America Number 14 Envelope")]
        NorthAmericaNumber14Envelope = 104,
        [Description("North America Personal Envelope")]
        NorthAmericaPersonalEnvelope = 105,
        [Description("North America Quarto")]
        NorthAmericaQuarto = 106,
        [Description("North America Statement")]
        NorthAmericaStatement = 107,
        [Description("North America Super A")]
        NorthAmericaSuperA = 108,
        [Description("North America Super B")]
        NorthAmericaSuperB = 109,
        [Description("North America Tabloid")]
        NorthAmericaTabloid = 110,
        [Description("North America Tabloid Extra")]
        NorthAmericaTabloidExtra = 111,
        [Description("Other Metric A4 Plus")]
        OtherMetricA4Plus = 112,
        [Description("Other Metric A3 Plus")]
        OtherMetricA3Plus = 113,
        [Description("Other Metric Folio")]
        OtherMetricFolio = 114,
        [Description("Other Metric Invite Envelope")]
        OtherMetricInviteEnvelope = 115,
        [Description("Other Metric Italian Envelope")]
        OtherMetricItalianEnvelope = 116,
        [Description("PRC 1 Envelope")]
        PRC1Envelope = 117,
        [Description("PRC 1 Envelope Rotated")]
        PRC1EnvelopeRotated = 118,
        [Description("PRC 10 Envelope")]
        PRC10Envelope = 119,
        [Description("PRC 10 Envelope Rotated")]
        PRC10EnvelopeRotated = 120,
        [Description("PRC 16K")]
        PRC16K = 121,
        [Description("PRC 16KRotated")]
        PRC16KRotated = 122,
        [Description("PRC 2 Envelope")]
        PRC2Envelope = 123,
        [Description("PRC 2 Envelope Rotated")]
        PRC2EnvelopeRotated = 124,
        [Description("PRC 32K")]
        PRC32K = 125,
        [Description("PRC 32KRotated")]
        PRC32KRotated = 126,
        [Description("PRC 32KBig")]
        PRC32KBig = 127,
        [Description("PRC 3 Envelope")]
        PRC3Envelope = 128,
        [Description("PRC 3 Envelope Rotated")]
        PRC3EnvelopeRotated = 129,
        [Description("PRC 4 Envelope")]
        PRC4Envelope = 130,
        [Description("PRC 4 Envelope Rotated")]
        PRC4EnvelopeRotated = 131,
        [Description("PRC 5 Envelope")]
        PRC5Envelope = 132,
        [Description("PRC 5 Envelope Rotated")]
        PRC5EnvelopeRotated = 133,
        [Description("PRC 6 Envelope")]
        PRC6Envelope = 134,
        [Description("PRC 6 Envelope Rotated")]
        PRC6EnvelopeRotated = 135,
        [Description("PRC 7 Envelope")]
        PRC7Envelope = 136,
        [Description("PRC 7 Envelope Rotated")]
        PRC7EnvelopeRotated = 137,
        [Description("PRC 8 Envelope")]
        PRC8Envelope = 138,
        [Description("PRC 8 Envelope Rotated")]
        PRC8EnvelopeRotated = 139,
        [Description("PRC 9 Envelope")]
        PRC9Envelope = 140,
        [Description("PRC 9 Envelope Rotated")]
        PRC9EnvelopeRotated = 141,
        [Description("Roll 04 Inch")]
        Roll04Inch = 142,
        [Description("Roll 06 Inch")]
        Roll06Inch = 143,
        [Description("Roll 08 Inch")]
        Roll08Inch = 144,
        [Description("Roll 12 Inch")]
        Roll12Inch = 145,
        [Description("Roll 15 Inch")]
        Roll15Inch = 146,
        [Description("Roll 18 Inch")]
        Roll18Inch = 147,
        [Description("Roll 22 Inch")]
        Roll22Inch = 148,
        [Description("Roll 24 Inch")]
        Roll24Inch = 149,
        [Description("Roll 30 Inch")]
        Roll30Inch = 150,
        [Description("Roll 36 Inch")]
        Roll36Inch = 151,
        [Description("Roll 54 Inch")]
        Roll54Inch = 152,
        [Description("Japan Double Hagaki Postcard")]
        JapanDoubleHagakiPostcard = 153,
        [Description("Japan Double Hagaki Postcard Rotated")]
        JapanDoubleHagakiPostcardRotated = 154,
        [Description("Japan LPhoto")]
        JapanLPhoto = 155,
        [Description("Japan 2LPhoto")]
        Japan2LPhoto = 156,
        [Description("Japan You 1 Envelope")]
        JapanYou1Envelope = 157,
        [Description("Japan You 2 Envelope")]
        JapanYou2Envelope = 158,
        [Description("Japan You 3 Envelope")]
        JapanYou3Envelope = 159,
        [Description("Japan You 4 Envelope Rotated")]
        JapanYou4EnvelopeRotated = 160,
        [Description("Japan You 6 Envelope")]
        JapanYou6Envelope = 161,
        [Description("Japan You 6 Envelope Rotated")]
        JapanYou6EnvelopeRotated = 162,
        [Description("North America 4x 6")]
        NorthAmerica4x6 = 163,
        [Description("North America 4x 8")]
        NorthAmerica4x8 = 164,
        [Description("North America 5x 7")]
        NorthAmerica5x7 = 165,
        [Description("North America 8x 10")]
        NorthAmerica8x10 = 166,
        [Description("North America 10x 12")]
        NorthAmerica10x12 = 167,
        [Description("North America 14x 17")]
        NorthAmerica14x17 = 168,
        [Description("Business Card")]
        BusinessCard = 169,
        [Description("Credit Card")]
        CreditCard = 170
    }
}
