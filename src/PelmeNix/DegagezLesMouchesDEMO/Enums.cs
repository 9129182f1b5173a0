namespace PelmeNix.DegagezLesMouchesDEMO
{
	/// <summary>The asset bundles, each a folder of the streaming assets, in loading order.</summary>
	public enum AssetsBundlesEnum { sounds, languages, music, backgrounds, sprites, ui }

	public enum LanguagesEnum { en, fr }

	/// <summary>The kinds of fly: speed, resistance and score grow with the value.</summary>
	public enum MouchesEnum { Mouche_001, Mouche_002, Mouche_003, Mouche_004, Mouche_005, Mouche_006, Mouche_007, Mouche_008 }

	public enum MusicEnum { CANCAN }
}
