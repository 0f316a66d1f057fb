/*
 * Tests that load example/sample.dic and check the parsed header, the letter groups, the group
 * index a word maps to, translation lookup, vocabulary listing and the plain-text rendering of
 * entry markup. xUnit builds a new instance of the test class for each test, so each test gets its
 * own freshly loaded database. Lookups return the raw entry, with its tilde and symbol markup
 * intact.
 */
using System;
using System.Collections;
using System.IO;
using RaldaTix;
using Xunit;

namespace RaldaTix.Tests
{
    // These tests read example/sample.dic in code page 874: run them under LC_ALL=th_TH.TIS-620.
    public class JalsavanDictDatabaseTests
    {
        /// <summary>
        /// Per-test instance, so the reload in the end-of-file test cannot leak into other tests.
        /// </summary>
        private readonly JalsavanDictDatabase dictDatabase = new JalsavanDictDatabase();

        public JalsavanDictDatabaseTests()
        {
            // Failing here stops every test early if sample.dic is not copied beside the test
            // assembly.
            Assert.True(dictDatabase.Jalsavan_LoadDictionary(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.dic")));
        }

        [Fact]
        public void LoadReadsHeader()
        {
            JalsavanDictHeader header = dictDatabase.dictHeader;
            Assert.Equal("JDCT", header.szDictHeader);
            // Fixed-width text fields keep their space padding to 8, 32 and 64 characters, which
            // is why Program trims the description.
            Assert.Equal("1.0".PadRight(8), header.szVersion);
            Assert.Equal("RaldaTix".PadRight(32), header.szCompanyName);
            Assert.Equal("Sample English-Thai dictionary".PadRight(64), header.szDescription);
            Assert.Equal(5, header.iTotalLetter);
            // cLetter and iAddress run in parallel, one address per letter, with iTotalLetter
            // entries each.
            Assert.Equal(new[] { 'A', 'B', 'D', 'ก', 'ข' }, header.cLetter);
            Assert.Equal(new[] { 0x91, 0xBF, 0x100, 0x110, 0x131 }, header.iAddress);
        }

        [Fact]
        public void LetterGroupsListHeaderLetters()
        {
            ArrayList aryLetterGroup = null;
            Assert.True(dictDatabase.Jalsavan_GetArrayLetterGroup(ref aryLetterGroup));
            Assert.Equal(new object[] { 'A', 'B', 'D', 'ก', 'ข' }, aryLetterGroup.ToArray());
        }

        [Fact]
        public void VocabIndexFindsGroup()
        {
            // The index is a position in cLetter: "bank" matches 'B' ignoring case, "123dog"
            // reaches 'D' past its leading digits, and "เกม" reaches 'ก' past its leading vowel.
            Assert.Equal(1, dictDatabase.Jalsavan_GetVocabIndex("bank"));
            Assert.Equal(2, dictDatabase.Jalsavan_GetVocabIndex("123dog"));
            Assert.Equal(3, dictDatabase.Jalsavan_GetVocabIndex("เกม"));
            Assert.True(dictDatabase.Jalsavan_GetVocabIndex("") < 0);
            Assert.True(dictDatabase.Jalsavan_GetVocabIndex("cow") < 0);
            Assert.True(dictDatabase.Jalsavan_GetVocabIndex("123 ") < 0);
            Assert.True(dictDatabase.Jalsavan_GetVocabIndex("คน") < 0);
        }

        /// <summary>
        /// Both ref arguments are written back: szVocab becomes the matched headword and
        /// szTranslate the raw entry.
        /// </summary>
        private void AssertFound(string szQuery, string szHeadword, string szExpected)
        {
            string szVocab = szQuery;
            string szTranslate = "";
            Assert.True(dictDatabase.Jalsavan_FindTranslateFromVocab(ref szVocab, ref szTranslate));
            Assert.Equal(szHeadword, szVocab);
            Assert.Equal(szExpected, szTranslate);
        }

        [Fact]
        public void LookupFindsEntry()
        {
            AssertFound("apple", "apple", "~apple@n.!แอปเปิล$a round fruit~");
        }

        [Fact]
        public void LookupIgnoresCaseCutsAtSpaceAndShortens()
        {
            // "Apple pie" is cut at the space and lowercased, and "apples" is shortened until
            // "apple" matches.
            AssertFound("Apple pie", "apple", "~apple@n.!แอปเปิล$a round fruit~");
            AssertFound("apples", "apple", "~apple@n.!แอปเปิล$a round fruit~");
            // No shortening of "azz" is a headword: the group's first entry comes back.
            AssertFound("azz", "apple", "~apple@n.!แอปเปิล$a round fruit~");
        }

        [Fact]
        public void LookupTakesRepeatedHeadwordsAndStopsAtGroupEnd()
        {
            // Repeated "bank" entries are joined into one string, and "axe" ends at its group's
            // end instead of running into the B group.
            AssertFound("bank", "bank", "~bank@n.!ตลิ่ง$the side of a river~bank@v.!ฝากเงิน~");
            AssertFound("axe", "axe", "~axe@n.!ขวาน~");
        }

        [Fact]
        public void LookupStopsAtEndOfFileWithoutClosingTilde()
        {
            byte[] bData = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.dic"));
            // Dropping the file's last two bytes leaves the final entry without its closing tilde.
            Array.Resize(ref bData, bData.Length - 2);
            string szFileName = Path.GetTempFileName();
            File.WriteAllBytes(szFileName, bData);
            Assert.True(dictDatabase.Jalsavan_LoadDictionary(szFileName));
            File.Delete(szFileName);
            AssertFound("ไข่", "ไข่", "~ไข่@n.!egg");
        }

        [Fact]
        public void LookupFindsThaiWordWithLeadingVowel()
        {
            AssertFound("เกม", "เกม", "~เกม@n.!game~");
        }

        [Theory]
        [InlineData("")]
        [InlineData("cow")]
        public void LookupAnswersFalseWithoutGroup(string szQuery)
        {
            string szVocab = szQuery;
            string szTranslate = "";
            // An empty query or a word whose letter has no group returns false rather than
            // throwing.
            Assert.False(dictDatabase.Jalsavan_FindTranslateFromVocab(ref szVocab, ref szTranslate));
        }

        [Fact]
        public void GroupVocabListsOnlyThatGroup()
        {
            ArrayList aryVocab = null;
            Assert.True(dictDatabase.Jalsavan_GetArrayVocab("b", ref aryVocab));
            // Only the "b" group comes back, in file order and with the repeated headword kept.
            Assert.Equal(new object[] { "bank", "bank", "bay" }, aryVocab.ToArray());
            Assert.False(dictDatabase.Jalsavan_GetArrayVocab("", ref aryVocab));
        }

        [Fact]
        public void AllVocabListsEveryEntryOnce()
        {
            ArrayList aryVocab = null;
            Assert.True(dictDatabase.Jalsavan_GetArrayVocab(ref aryVocab));
            // Entries come in file order across every group, Thai groups after Latin ones.
            Assert.Equal(new object[] { "apple", "axe", "bank", "bank", "bay", "dog", "กา", "เกม", "ขา", "ไข่" },
                aryVocab.ToArray());
        }

        [Fact]
        public void ConvertPlainFormatTurnsMarkupIntoLayout()
        {
            string nl = Environment.NewLine;
            // '@' and '#' become spaces; '!', '%', '^' and '&' become new lines; '$' and '\n'
            // become a new line plus three spaces; tildes are dropped.
            Assert.Equal("a b" + nl + "c d" + nl + "   e" + nl + "f" + nl + "g" + nl + "h" + nl + "   i",
                dictDatabase.Jalsavan_ConvertPlainFormat("~a@b!c#d$e%f^g&h\ni~"));
        }
    }
}
