/*
 * Picks a localized folder name for the main form by testing the lower-cased end of a given name
 * against suffix strings held in the embedded StringTable, then returning the table entry for the
 * first match. The field translationSet, shared with the rest of frmMainControl, selects which of
 * four parallel groups of result entries is used, so it must hold the wanted set before the call.
 * The suffix entries tested are the same for every set.
 */
namespace QuadeRio
{
    using System.Windows.Forms;
    using EmbeddedResources;

    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Maps the ending of a folder name (sExt) to the translated folder name, choosing the set
        /// of names by the current value of translationSet (0 to 3). Any other value of
        /// translationSet, or a name that matches no test, yields an empty string rather than
        /// null, so callers must treat empty as "no translation".
        /// </summary>
        private string GetTranslatedFolderName(string sExt)
        {
            // Starting from string.Empty means every path through the branches returns a non-null
            // value; only a null sExt escapes this, because the first ToLower call would throw a
            // NullReferenceException.
            string fnn = string.Empty;

            // The four branches test the same suffixes in the same order and differ only in the
            // name they return, so adding a suffix means adding it to all four blocks at the same
            // position.
            if (translationSet == 0)
            {
                // sExt is lower-cased before each test but the table entry is not, so a match
                // depends on the entry itself being lower case; the test is a suffix check, so a
                // longer name that merely ends with the entry also matches.
                if (sExt.ToLower().EndsWith(StringTable.GetString(37)))
                {
                    // Tests run top to bottom and the first hit wins, so if one suffix were also
                    // the tail of a later one, the later branch would never be reached for that
                    // input.
                    fnn = StringTable.GetString(12059);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(77)))
                {
                    fnn = StringTable.GetString(12094);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(126)))
                {
                    fnn = StringTable.GetString(12115);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(64)))
                {
                    fnn = StringTable.GetString(12138);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(139)) || sExt.ToLower().EndsWith(StringTable.GetString(160)))
                {
                    // Two different suffix entries, 139 and 160, lead to one result name, so
                    // either ending gives the same folder name within this set.
                    fnn = StringTable.GetString(12157);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(1)))
                {
                    // Entry 1 is tested after five other suffix tests; an input ending with both
                    // an earlier suffix and this one takes the earlier result.
                    fnn = StringTable.GetString(12188);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(88)))
                {
                    fnn = StringTable.GetString(12219);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(169)))
                {
                    fnn = StringTable.GetString(12232);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(195)))
                {
                    // Input matching none of the nine tests leaves fnn empty, for example a name
                    // with no recognized ending while translationSet is 0.
                    fnn = StringTable.GetString(12243);
                }
            }
            else if (translationSet == 1)
            {
                // Set 1 reads its results from entries 12260 to 12466, above set 0's range of
                // 12059 to 12243, so each set's names form a separate block in the table.
                if (sExt.ToLower().EndsWith(StringTable.GetString(37)))
                {
                    fnn = StringTable.GetString(12260);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(77)))
                {
                    fnn = StringTable.GetString(12297);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(126)))
                {
                    fnn = StringTable.GetString(12334);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(64)))
                {
                    fnn = StringTable.GetString(12361);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(139)) || sExt.ToLower().EndsWith(StringTable.GetString(160)))
                {
                    // As in set 0, entries 139 and 160 share one result, here entry 12382.
                    fnn = StringTable.GetString(12382);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(1)))
                {
                    fnn = StringTable.GetString(12415);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(88)))
                {
                    fnn = StringTable.GetString(12432);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(169)))
                {
                    fnn = StringTable.GetString(12453);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(195)))
                {
                    fnn = StringTable.GetString(12466);
                }
            }
            else if (translationSet == 2)
            {
                // Set 2 draws its names from entries 12477 to 12665, directly above set 1's block.
                if (sExt.ToLower().EndsWith(StringTable.GetString(37)))
                {
                    fnn = StringTable.GetString(12477);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(77)))
                {
                    fnn = StringTable.GetString(12514);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(126)))
                {
                    fnn = StringTable.GetString(12537);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(64)))
                {
                    fnn = StringTable.GetString(12560);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(139)) || sExt.ToLower().EndsWith(StringTable.GetString(160)))
                {
                    // Both shared-result suffixes map to entry 12577 in this set.
                    fnn = StringTable.GetString(12577);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(1)))
                {
                    fnn = StringTable.GetString(12614);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(88)))
                {
                    fnn = StringTable.GetString(12631);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(169)))
                {
                    fnn = StringTable.GetString(12648);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(195)))
                {
                    fnn = StringTable.GetString(12665);
                }
            }
            else if (translationSet == 3)
            {
                // Set 3 uses entries 12680 to 12900; any translationSet outside 0 to 3, such as 4
                // or -1, skips all four blocks and returns empty.
                if (sExt.ToLower().EndsWith(StringTable.GetString(37)))
                {
                    fnn = StringTable.GetString(12680);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(77)))
                {
                    fnn = StringTable.GetString(12721);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(126)))
                {
                    fnn = StringTable.GetString(12758);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(64)))
                {
                    fnn = StringTable.GetString(12793);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(139)) || sExt.ToLower().EndsWith(StringTable.GetString(160)))
                {
                    // Entries 139 and 160 again map together, to entry 12810.
                    fnn = StringTable.GetString(12810);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(1)))
                {
                    fnn = StringTable.GetString(12847);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(88)))
                {
                    fnn = StringTable.GetString(12866);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(169)))
                {
                    fnn = StringTable.GetString(12887);
                }
                else if (sExt.ToLower().EndsWith(StringTable.GetString(195)))
                {
                    // Last test of the last set; nothing after it assigns fnn, so an unmatched
                    // input here also returns empty.
                    fnn = StringTable.GetString(12900);
                }
            }

            // Returns a name from the chosen set, or the empty string when nothing matched.
            return fnn;
        }
    }
}
