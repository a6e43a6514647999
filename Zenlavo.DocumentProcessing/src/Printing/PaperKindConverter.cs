/*
 * Maps each PaperKind to a fixed width-height pair that PaperKindExtensions passes to
 * ConvertMillimeters.ToPoints, so the figures are millimeters. Each pair is stored in its kind's
 * own orientation; the landscape flag of GetPaperWidth and GetPaperHeight swaps axes only after
 * this lookup, and Rotated kinds have their own cases with the pair already exchanged. Custom and
 * every unlisted value both return zero by zero.
 */
namespace Zenlavo.DocumentProcessing.Printing {
    public static class PaperKindConverter {
        /// <summary>
        /// Declared as an extension, yet PaperKindExtensions calls it as an ordinary static method;
        /// both forms reach this switch.
        /// </summary>
        public static System.Drawing.SizeF ToSizeF(this PaperKind paperKind) {
            switch(paperKind) {
                // Returns the same zeros as the default branch, so GetPaperWidth and
                // GetPaperHeight convert 0 for both axes.
                case PaperKind.Custom:
                    return new System.Drawing.SizeF(0, 0); // Not supported
                // 215.9 x 279.4 is 8.5 x 11 inches at 25.4 mm per inch; LetterSmall and Note
                // return this exact pair.
                case PaperKind.Letter:
                    return new System.Drawing.SizeF(215.9f, 279.4f);
                case PaperKind.Legal:
                    return new System.Drawing.SizeF(215.9f, 355.6f);
                // A4Small and A4Transverse return this same 210 x 297, so size alone cannot tell
                // the three apart.
                case PaperKind.A4:
                    return new System.Drawing.SizeF(210, 297);
                // The C, D and E sheets are 17x22, 22x34 and 34x44 inches; each sheet's width
                // equals the previous sheet's height.
                case PaperKind.CSheet:
                    return new System.Drawing.SizeF(431.8f, 558.8f);
                case PaperKind.DSheet:
                    return new System.Drawing.SizeF(558.8f, 863.6f);
                case PaperKind.ESheet:
                    return new System.Drawing.SizeF(863.6f, 1117.6f);
                case PaperKind.LetterSmall:
                    return new System.Drawing.SizeF(215.9f, 279.4f);
                // Tabloid is 11 x 17 inches upright; Ledger, the next case, is the same sheet
                // stored 431.8 wide, so its width without the landscape flag is already the long
                // side.
                case PaperKind.Tabloid:
                    return new System.Drawing.SizeF(279.4f, 431.8f);
                case PaperKind.Ledger:
                    return new System.Drawing.SizeF(431.8f, 279.4f);
                case PaperKind.Statement:
                    return new System.Drawing.SizeF(139.7f, 215.9f);
                case PaperKind.Executive:
                    return new System.Drawing.SizeF(184.15f, 266.7f);
                // A sizes halve the longer side of the next larger size: A3's 420 gives A4's 210
                // width, and A4's 297 gives A5's 148, with the half millimeter dropped.
                case PaperKind.A3:
                    return new System.Drawing.SizeF(297, 420);
                case PaperKind.A4Small:
                    return new System.Drawing.SizeF(210, 297);
                case PaperKind.A5:
                    return new System.Drawing.SizeF(148, 210);
                // B5's 176 is half of B4's 353 with the half dropped; IsoB4 and B4Envelope repeat
                // B4, and B5Envelope repeats B5.
                case PaperKind.B4:
                    return new System.Drawing.SizeF(250, 353);
                case PaperKind.B5:
                    return new System.Drawing.SizeF(176, 250);
                case PaperKind.Folio:
                    return new System.Drawing.SizeF(215.9f, 330.2f);
                case PaperKind.Quarto:
                    return new System.Drawing.SizeF(215, 275);
                // The digits in these names are inches, width first: 254 / 25.4 = 10 and 355.6 /
                // 25.4 = 14; Standard11x17 matches Tabloid.
                case PaperKind.Standard10x14:
                    return new System.Drawing.SizeF(254, 355.6f);
                case PaperKind.Standard11x17:
                    return new System.Drawing.SizeF(279.4f, 431.8f);
                case PaperKind.Note:
                    return new System.Drawing.SizeF(215.9f, 279.4f);
                // US numbered envelopes are stored narrow side first; #10 is 104.775 x 241.3, or
                // 4.125 x 9.5 inches, and each higher number is both wider and longer.
                case PaperKind.Number9Envelope:
                    return new System.Drawing.SizeF(98.425f, 225.425f);
                case PaperKind.Number10Envelope:
                    return new System.Drawing.SizeF(104.775f, 241.3f);
                case PaperKind.Number11Envelope:
                    return new System.Drawing.SizeF(114.3f, 263.525f);
                case PaperKind.Number12Envelope:
                    return new System.Drawing.SizeF(120.65f, 279.4f);
                case PaperKind.Number14Envelope:
                    return new System.Drawing.SizeF(127f, 292.1f);
                case PaperKind.DLEnvelope:
                    return new System.Drawing.SizeF(110, 220);
                case PaperKind.C5Envelope:
                    return new System.Drawing.SizeF(162, 229);
                // C sizes chain: C6 114 x 162, C5 162 x 229, C4 229 x 324 and C3 324 x 458, each
                // width being the next smaller size's height; C65 pairs C6's width with C5's
                // height.
                case PaperKind.C3Envelope:
                    return new System.Drawing.SizeF(324, 458);
                case PaperKind.C4Envelope:
                    return new System.Drawing.SizeF(229, 324);
                case PaperKind.C6Envelope:
                    return new System.Drawing.SizeF(114, 162);
                case PaperKind.C65Envelope:
                    return new System.Drawing.SizeF(114, 229);
                case PaperKind.B4Envelope:
                    return new System.Drawing.SizeF(250, 353);
                case PaperKind.B5Envelope:
                    return new System.Drawing.SizeF(176, 250);
                case PaperKind.B6Envelope:
                    return new System.Drawing.SizeF(176, 125);
                case PaperKind.ItalyEnvelope:
                    return new System.Drawing.SizeF(110, 230);
                case PaperKind.MonarchEnvelope:
                    return new System.Drawing.SizeF(98.425f, 190.5f);
                case PaperKind.PersonalEnvelope:
                    return new System.Drawing.SizeF(92.075f, 165.1f);
                // 14.875 x 11 inches, stored wider than tall; the German fanfolds after it are 8.5
                // x 12 and 8.5 x 13 inches upright.
                case PaperKind.USStandardFanfold:
                    return new System.Drawing.SizeF(377.825f, 279.4f);
                case PaperKind.GermanStandardFanfold:
                    return new System.Drawing.SizeF(215.9f, 304.8f);
                case PaperKind.GermanLegalFanfold:
                    return new System.Drawing.SizeF(215.9f, 330.2f);
                case PaperKind.IsoB4:
                    return new System.Drawing.SizeF(250, 353);
                // 100 x 148; JapaneseDoublePostcard later doubles the width to 200 and keeps the
                // 148 height.
                case PaperKind.JapanesePostcard:
                    return new System.Drawing.SizeF(100, 148);
                // Standard9x11, 10x11, 15x11 and the later 12x11 all share 279.4, or 11 inches, as
                // their height, with widths of 9, 10, 15 and 12 inches.
                case PaperKind.Standard9x11:
                    return new System.Drawing.SizeF(228.6f, 279.4f);
                case PaperKind.Standard10x11:
                    return new System.Drawing.SizeF(254, 279.4f);
                case PaperKind.Standard15x11:
                    return new System.Drawing.SizeF(381, 279.4f);
                // 220 x 220 is the only pair in this switch with equal sides, so its landscape
                // swap changes nothing.
                case PaperKind.InviteEnvelope:
                    return new System.Drawing.SizeF(220, 220);
                // LetterExtra and LegalExtra are 9.275 inches wide and 12 and 15 inches tall;
                // TabloidExtra is 11.69 x 18 inches (296.926 / 25.4 = 11.69).
                case PaperKind.LetterExtra:
                    return new System.Drawing.SizeF(235.585f, 304.8f);
                case PaperKind.LegalExtra:
                    return new System.Drawing.SizeF(235.585f, 381);
                case PaperKind.TabloidExtra:
                    return new System.Drawing.SizeF(296.926f, 457.2f);
                case PaperKind.A4Extra:
                    return new System.Drawing.SizeF(236, 322);
                case PaperKind.LetterTransverse:
                    return new System.Drawing.SizeF(210.185f, 279.4f);
                case PaperKind.A4Transverse:
                    return new System.Drawing.SizeF(210, 297);
                case PaperKind.LetterExtraTransverse:
                    return new System.Drawing.SizeF(235.585f, 304.8f);
                case PaperKind.APlus:
                    return new System.Drawing.SizeF(227, 356);
                case PaperKind.BPlus:
                    return new System.Drawing.SizeF(305, 487);
                // LetterPlus keeps Letter's 8.5-inch width and is 12.69 inches tall; A4Plus keeps
                // A4's 210 width with a height of 330.
                case PaperKind.LetterPlus:
                    return new System.Drawing.SizeF(215.9f, 322.326f);
                case PaperKind.A4Plus:
                    return new System.Drawing.SizeF(210, 330);
                // A5Transverse repeats A5; B5Transverse, at 182 x 257, is the pair that
                // B5JisRotated later returns swapped.
                case PaperKind.A5Transverse:
                    return new System.Drawing.SizeF(148, 210);
                case PaperKind.B5Transverse:
                    return new System.Drawing.SizeF(182, 257);
                case PaperKind.A3Extra:
                    return new System.Drawing.SizeF(322, 445);
                case PaperKind.A5Extra:
                    return new System.Drawing.SizeF(174, 235);
                case PaperKind.B5Extra:
                    return new System.Drawing.SizeF(201, 276);
                case PaperKind.A2:
                    return new System.Drawing.SizeF(420, 594);
                case PaperKind.A3Transverse:
                    return new System.Drawing.SizeF(297, 420);
                case PaperKind.A3ExtraTransverse:
                    return new System.Drawing.SizeF(322, 445);
                case PaperKind.JapaneseDoublePostcard:
                    return new System.Drawing.SizeF(200, 148);
                // 105 is half of A5's 210 height; A6Rotated later stores 148 x 105.
                case PaperKind.A6:
                    return new System.Drawing.SizeF(105, 148);
                // The Kaku and Chou envelopes are upright here; each has a Rotated case below with
                // its two figures exchanged.
                case PaperKind.JapaneseEnvelopeKakuNumber2:
                    return new System.Drawing.SizeF(240, 332);
                case PaperKind.JapaneseEnvelopeKakuNumber3:
                    return new System.Drawing.SizeF(216, 277);
                case PaperKind.JapaneseEnvelopeChouNumber3:
                    return new System.Drawing.SizeF(120, 235);
                case PaperKind.JapaneseEnvelopeChouNumber4:
                    return new System.Drawing.SizeF(90, 205);
                // Rotated kinds hold their base pair swapped, so GetPaperWidth(LetterRotated) and
                // GetPaperWidth(Letter, landscape: true) both convert 279.4.
                case PaperKind.LetterRotated:
                    return new System.Drawing.SizeF(279.4f, 215.9f);
                case PaperKind.A3Rotated:
                    return new System.Drawing.SizeF(420, 297);
                case PaperKind.A4Rotated:
                    return new System.Drawing.SizeF(297, 210);
                case PaperKind.A5Rotated:
                    return new System.Drawing.SizeF(210, 148);
                case PaperKind.B4JisRotated:
                    return new System.Drawing.SizeF(364, 257);
                case PaperKind.B5JisRotated:
                    return new System.Drawing.SizeF(257, 182);
                case PaperKind.JapanesePostcardRotated:
                    return new System.Drawing.SizeF(148, 100);
                // Because the base double postcard is stored wider than tall, its rotated form of
                // 148 x 200 ends up upright.
                case PaperKind.JapaneseDoublePostcardRotated:
                    return new System.Drawing.SizeF(148, 200);
                case PaperKind.A6Rotated:
                    return new System.Drawing.SizeF(148, 105);
                case PaperKind.JapaneseEnvelopeKakuNumber2Rotated:
                    return new System.Drawing.SizeF(332, 240);
                case PaperKind.JapaneseEnvelopeKakuNumber3Rotated:
                    return new System.Drawing.SizeF(277, 216);
                case PaperKind.JapaneseEnvelopeChouNumber3Rotated:
                    return new System.Drawing.SizeF(235, 120);
                case PaperKind.JapaneseEnvelopeChouNumber4Rotated:
                    return new System.Drawing.SizeF(205, 90);
                // 128 is half of B5Transverse's 257 height with the half dropped, and 182 is its
                // width; the next case swaps the pair.
                case PaperKind.B6Jis:
                    return new System.Drawing.SizeF(128, 182);
                case PaperKind.B6JisRotated:
                    return new System.Drawing.SizeF(182, 128);
                case PaperKind.Standard12x11:
                    return new System.Drawing.SizeF(304.8f, 279.4f);
                // JapaneseEnvelopeYouNumber4 is 105 x 235 upright, and the next case swaps it.
                case PaperKind.JapaneseEnvelopeYouNumber4:
                    return new System.Drawing.SizeF(105, 235);
                case PaperKind.JapaneseEnvelopeYouNumber4Rotated:
                    return new System.Drawing.SizeF(235, 105);
                // Prc16K is 146 x 215; Prc32K and Prc32KBig both return 97 x 151, so the two
                // cannot be told apart by size.
                case PaperKind.Prc16K:
                    return new System.Drawing.SizeF(146, 215);
                case PaperKind.Prc32K:
                    return new System.Drawing.SizeF(97, 151);
                case PaperKind.Prc32KBig:
                    return new System.Drawing.SizeF(97, 151);
                // PrcEnvelopeNumber1 to 10 are stored upright; 5 matches DLEnvelope, 9 matches
                // C4Envelope and 10 matches C3Envelope.
                case PaperKind.PrcEnvelopeNumber1:
                    return new System.Drawing.SizeF(102, 165);
                case PaperKind.PrcEnvelopeNumber2:
                    return new System.Drawing.SizeF(102, 176);
                case PaperKind.PrcEnvelopeNumber3:
                    return new System.Drawing.SizeF(125, 176);
                case PaperKind.PrcEnvelopeNumber4:
                    return new System.Drawing.SizeF(110, 208);
                case PaperKind.PrcEnvelopeNumber5:
                    return new System.Drawing.SizeF(110, 220);
                case PaperKind.PrcEnvelopeNumber6:
                    return new System.Drawing.SizeF(120, 230);
                case PaperKind.PrcEnvelopeNumber7:
                    return new System.Drawing.SizeF(160, 230);
                case PaperKind.PrcEnvelopeNumber8:
                    return new System.Drawing.SizeF(120, 309);
                case PaperKind.PrcEnvelopeNumber9:
                    return new System.Drawing.SizeF(229, 324);
                case PaperKind.PrcEnvelopeNumber10:
                    return new System.Drawing.SizeF(324, 458);
                // Each Prc rotated case exchanges its base pair, so Prc16K's 146 x 215 becomes 215
                // x 146; Prc32KBigRotated again equals Prc32KRotated.
                case PaperKind.Prc16KRotated:
                    return new System.Drawing.SizeF(215, 146);
                case PaperKind.Prc32KRotated:
                    return new System.Drawing.SizeF(151, 97);
                case PaperKind.Prc32KBigRotated:
                    return new System.Drawing.SizeF(151, 97);
                case PaperKind.PrcEnvelopeNumber1Rotated:
                    return new System.Drawing.SizeF(165, 102);
                case PaperKind.PrcEnvelopeNumber2Rotated:
                    return new System.Drawing.SizeF(176, 102);
                case PaperKind.PrcEnvelopeNumber3Rotated:
                    return new System.Drawing.SizeF(176, 125);
                case PaperKind.PrcEnvelopeNumber4Rotated:
                    return new System.Drawing.SizeF(208, 110);
                case PaperKind.PrcEnvelopeNumber5Rotated:
                    return new System.Drawing.SizeF(220, 110);
                case PaperKind.PrcEnvelopeNumber6Rotated:
                    return new System.Drawing.SizeF(230, 120);
                case PaperKind.PrcEnvelopeNumber7Rotated:
                    return new System.Drawing.SizeF(230, 160);
                case PaperKind.PrcEnvelopeNumber8Rotated:
                    return new System.Drawing.SizeF(309, 120);
                case PaperKind.PrcEnvelopeNumber9Rotated:
                    return new System.Drawing.SizeF(324, 229);
                case PaperKind.PrcEnvelopeNumber10Rotated:
                    return new System.Drawing.SizeF(458, 324);
                // Any value without a case, including an integer cast to PaperKind outside its
                // named members, lands here and returns zero by zero rather than throwing.
                default:
                    return new System.Drawing.SizeF(0, 0);
            }
        }
    }
}
