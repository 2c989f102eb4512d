// Stand-in for the XmlP library: only its namespace, which src/Interface.cs imports without using any member.
namespace XmlP {
	internal class Namespace { }
}
