/*
 * Writes an XmlDocument to the file path fixed at construction.
 */
using System.Xml;

namespace NHIFServices
{
	public class FileDriver
	{
		private readonly string _path;
		
		public FileDriver(string path)
		{
			_path = path;
		}
		
		public void Save(XmlDocument doc)
		{
			doc.Save(_path);
		}
	}
}
