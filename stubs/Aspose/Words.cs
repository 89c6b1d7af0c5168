// Stands in for Aspose.Words (paid, not served here): only the members that svtcore calls,
// handing on to LibreOffice headless, which saves in the format of the target's extension.
using System.IO;

using Stubs;

namespace Aspose.Words
{
    public class License : RefusingLicense
    {
    } // class

    public class Document
    {
        protected readonly string m_strFile;

        public Document(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The document does not exist.", fileName);
            // Reads the file only at Save, unlike Aspose.Words, which loads it here.
            m_strFile = fileName;
        } // fun

        public void Save(string fileName)
        {
            Tools.Soffice(m_strFile, fileName, Path.GetExtension(fileName).TrimStart('.').ToLower());
        } // fun
    } // class
} // namespace
