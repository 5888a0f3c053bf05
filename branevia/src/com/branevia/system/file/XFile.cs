/*
 * An empty class whose only member is a parameterless constructor.
 */
namespace com.branevia.system.file {
	public class XFile {
		public XFile() {
		}
	}
}
