/*
 * Supplies the fixed list of fourteen file names that OpenFile accepts, filling a shared static
 * list on first access and returning the same list afterwards. The three STRIP names are the
 * single-column lists.
 */
using System.Collections.Generic;

namespace Pelriren.Normalizer.Editor;

public class NormalizerFileNames
{
    private static readonly List<string> _FileNames = new();

    public static List<string> FileNames
    {
        get
        {
            // A non-empty list means it was already filled, so the names are added only once.
            if (_FileNames.Count != 0)
            {
                return _FileNames;
            }

            _FileNames.Add("SN.COMPANY.ALL.txt");
            _FileNames.Add("SN.COMPANY_AQ_ANYWHERE.ALL.txt");
            _FileNames.Add("SN.COMPANY_DQ_ANYWHERE.ALL.txt");
            _FileNames.Add("SN.COMPANY_DQ_IN_NAME.ALL.txt");
            _FileNames.Add("SN.DEGREE.ALL.txt");
            _FileNames.Add("SN.POSITION_TITLE_SYNONYMS.ALL.txt");
            _FileNames.Add("SN.SCHOOL.ALL.txt");
            _FileNames.Add("SN.SCHOOL_AQ_ANYWHERE.ALL.txt");
            _FileNames.Add("SN.SCHOOL_DQ_ANYWHERE.ALL.txt");
            _FileNames.Add("SN.SCHOOL_DQ_IN_NAME.ALL.txt");
            _FileNames.Add("SN.SCHOOL_SYNONYMS.ALL.txt");
            _FileNames.Add("SN.STRIP_FROM_COMPANY.ALL.txt");
            _FileNames.Add("SN.STRIP_FROM_DEGREE.ALL.txt");
            _FileNames.Add("SN.STRIP_FROM_SCHOOL.ALL.txt");

            return _FileNames;
        }
    }
}
