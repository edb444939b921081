/*
 * Namespaces that some files import out of habit; the types they meant are in the global namespace.
 */
namespace Signals { }
namespace Candy { }
namespace Assets.EldeZo { }
