// Namespaces that files import without taking any type from them; they only need to exist.
namespace EvbeNia.Tweening { }
namespace EvbeNia.CinematicSystems { }
namespace EvbeNia.InternetCommunication { }
namespace LgPlayerPrefs { }
namespace P31RestKit { }
