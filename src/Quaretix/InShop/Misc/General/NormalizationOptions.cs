/*
 * Stores the settings a text normalizer reads: one ConversionAction per character class, a case
 * conversion and several substitute strings. Every field is public and mutable, and nothing here
 * enforces any rule between them. A new instance holds the zero value of each enum field, null for
 * each string and an empty ForbiddenOtherPunctuation list. Clone is the only behaviour, and it
 * copies each field into a new instance.
 */
using System;
using System.Collections.Generic;


namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// Settings for normalizing text: an action for each Unicode category plus the replacement
    /// strings and case conversion.
    /// </summary>
    public class NormalizationOptions
    {
        /// <summary>
        /// A new instance starts at the zero value of CharactersCase, whichever member that is.
        /// </summary>
        public CharactersCase CaseConversion;

        /// <summary>
        /// The substitute strings below start as null and are never given a value here, so callers
        /// must set any they rely on.
        /// </summary>
        public String SymbolsSubstitute;

        public String SymbolsForbiddenSubstitute;

        public String DecimalPointSubstitute;

        public String SymbolsUntouched;

        public String SpacesSubstitute;

        /// <summary>
        /// DecimalPoint has no matching System.Globalization.UnicodeCategory member, unlike most of
        /// the ConversionAction fields that follow.
        /// </summary>
        public ConversionAction DecimalPoint;

        /// <summary>
        /// From here to TitlecaseLetter each field is named after a
        /// System.Globalization.UnicodeCategory member and holds the action for that category.
        /// </summary>
        public ConversionAction ClosePunctuation;

        public ConversionAction ConnectorPunctuation;

        public ConversionAction Control;

        public ConversionAction CurrencySymbol;
        
        public ConversionAction DashPunctuation;

        public ConversionAction DecimalDigitNumber;
        
        public ConversionAction EnclosingMark;
        
        public ConversionAction FinalQuotePunctuation;
        
        public ConversionAction Format;
        
        public ConversionAction InitialQuotePunctuation;
        
        public ConversionAction LetterNumber;
        
        public ConversionAction LineSeparator;
        
        public ConversionAction MathSymbol;
        
        public ConversionAction ModifierLetter;
        
        public ConversionAction ModifierSymbol;
        
        public ConversionAction NonSpacingMark;
        
        public ConversionAction OpenPunctuation;
        
        public ConversionAction OtherLetter;
        
        public ConversionAction OtherNotAssigned;
        
        public ConversionAction OtherNumber;

        public ConversionAction OtherPunctuation;

        public ConversionAction OtherSymbol;
        
        public ConversionAction ParagraphSeparator;
        
        public ConversionAction PrivateUse;
        
        public ConversionAction SpaceSeparator;
        
        public ConversionAction SpacingCombiningMark;
        
        public ConversionAction Surrogate;
        
        public ConversionAction TitlecaseLetter;
        
        /// <summary>
        /// Like DecimalPoint, Forbidden has no matching UnicodeCategory member.
        /// </summary>
        public ConversionAction Forbidden;

        /// <summary>
        /// Extra punctuation characters handled under the Forbidden action.
        /// </summary>
        public List<Char> ForbiddenOtherPunctuation = new List<Char>();
        

        /// <summary>
        /// Leaves every field at its default; Clone builds its copy from this constructor through
        /// an object initializer.
        /// </summary>
        public NormalizationOptions() { }


        /// <summary>
        /// Makes a shallow copy in which the ForbiddenOtherPunctuation list is shared, so changing
        /// the list in the clone changes the original too. Any field added here must also be added
        /// to the copy.
        /// </summary>
        public NormalizationOptions Clone()
        {
            // The enum fields are value types and the strings cannot change, so for them the copy
            // is as good as independent. The assignments are in alphabetical order, and each
            // public field currently appears once.
            return new NormalizationOptions()
            {
                CaseConversion = this.CaseConversion,
                ClosePunctuation = this.ClosePunctuation,
                ConnectorPunctuation = this.ConnectorPunctuation,
                Control = this.Control,
                CurrencySymbol = this.CurrencySymbol,
                DashPunctuation = this.DashPunctuation,
                DecimalDigitNumber = this.DecimalDigitNumber,
                DecimalPoint = this.DecimalPoint,
                DecimalPointSubstitute = this.DecimalPointSubstitute,
                EnclosingMark = this.EnclosingMark,
                FinalQuotePunctuation = this.FinalQuotePunctuation,
                Forbidden = this.Forbidden,
                ForbiddenOtherPunctuation = this.ForbiddenOtherPunctuation,
                Format = this.Format,
                InitialQuotePunctuation = this.InitialQuotePunctuation,
                LetterNumber = this.LetterNumber,
                LineSeparator = this.LineSeparator,
                MathSymbol = this.MathSymbol,
                ModifierLetter = this.ModifierLetter,
                ModifierSymbol = this.ModifierSymbol,
                NonSpacingMark = this.NonSpacingMark,
                OpenPunctuation = this.OpenPunctuation,
                OtherLetter = this.OtherLetter,
                OtherNotAssigned = this.OtherNotAssigned,
                OtherNumber = this.OtherNumber,
                OtherPunctuation = this.OtherPunctuation,
                OtherSymbol = this.OtherSymbol,
                ParagraphSeparator = this.ParagraphSeparator,
                PrivateUse = this.PrivateUse,
                SpaceSeparator = this.SpaceSeparator,
                SpacesSubstitute = this.SpacesSubstitute,
                SpacingCombiningMark = this.SpacingCombiningMark,
                Surrogate = this.Surrogate,
                SymbolsForbiddenSubstitute = this.SymbolsForbiddenSubstitute,
                SymbolsSubstitute = this.SymbolsSubstitute,
                SymbolsUntouched = this.SymbolsUntouched,
                TitlecaseLetter = this.TitlecaseLetter
            };
        }

    }

}
