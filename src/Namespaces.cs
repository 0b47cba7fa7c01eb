// Namespaces of the project's own that the files import and that hold nothing the SDK needs.
namespace SpecialUnityTypes { }
namespace EvneDor.UserAccount.Account { }
namespace EvneDor.UserAccount.Common.ObjectData { }
namespace EvneDor.Leaderboards.Friend.RunTime { }
namespace EvneDorTriggerResponse.MiderelTrollRace2.StoreItems { }
namespace EvneDorTriggerResponse.Leaderboards.Friend { }
namespace EvneDorTriggerResponse.Leaderboards.Ranked { }
namespace EvneDorTriggerResponse.Leaderboards.Standard { }
namespace EvneDorTriggerResponse.Localisation.Core { }
