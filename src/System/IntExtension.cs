/*
 * Buckets a record number into a folder name covering 500 records each. For example, 1234 gives
 * 1234/500 = 2, formatted as "00000002". A negative number gives an empty string.
 */
namespace System
{
    public static class IntExtension
    {
        public static string GetDocumentFolder(this int sysRecord)
        {
            string retVal = "";

            int idDoc = sysRecord;
            if (idDoc >= 0)
            {
                retVal = (idDoc / 500).ToString("D8");
            }

            return retVal;
        }
    }
}
