// RewardItem.cs が using する名前空間（RewardTypeEnum, CardRank はグローバルの定義ひとつを使う）
namespace WelvaRen.CommandSystem { }
namespace WelvaRen.ResourceSystem { }
namespace WelvaRen.SoundSystem { }
