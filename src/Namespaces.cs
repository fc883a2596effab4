// Namespaces of the game's own that its files import but take nothing from.
namespace XM { }
namespace Util { }
namespace Support.Debug { }
namespace Character.Desc { }
namespace XiaWorld.AVG { }
