using UnityEngine;

/// <summary>
/// Has no members and carries no behaviour.
/// </summary>
public class Types {
	
}

public enum E_Equipment {
	None,
	Sword,
	Shield,
	Potion,
	Shuffle,
	Summon,
	Annihilate,
	Location
}

// the order of GameBoardManager's actions: heal, shuffle, summon, annihilate
public enum E_PlayerActions {
	HealPotion,
	Shuffle,
	Summon,
	Annihilate
}

public enum E_ResourceType {
	enemy,
	location,
	dungeonLocation,
	shield,
	weapon,
	locationIcon,
	itemClass
}

public enum E_ItemClass {
	Wood,
	Copper,
	Iron,
	Steel,
	Diamond
}

public enum E_PlayerType {
	Player,
	Enemy
}

public enum E_SoundType {
	TileClicked,
	PlayerHit,
	EnemyHit,
	Footstep,
	PageTurn,
	Victory,
	Loose,
	EnemyReveal,
	ChestOpen,
	RewardSpell,
	RewardWeaponNew,
	RewardWeaponUpgrade,
	SpellHeal,
	SpellShuffle,
	SpellSummon,
	SpellAnnihilate,
	Flag,
	Skull,
	LevelUp,
	RewardMap
}

public enum E_ThemeMusic {
	Menu,
	Game,
	Battle
}

// one step is a quarter turn counter-clockwise; after Right gravity runs toward local -x
public enum E_BoardRotation {
	None,
	Right,
	OneEighty,
	Left
}

public enum E_BoardModification {
	BlockingTiles,
	UniversalTiles,
	OneColorLess,
	OneColorMore,
	FourByFour
}
