/*
 * Enumerates the game's phases, from menu through play to stores.
 */
using UnityEngine;

public enum GameState
{	
	MainManuButtonsAppear,
	InMainMenu,
	PreGameBordersResize,
	PreGamePlayersAppear,
	InGame,
	/// <summary>
	/// With 14 here and 5 on the next member, the later members run from 5 to 13, so all fifteen
	/// values stay distinct.
	/// </summary>
	InGameIdleAfterDeath = 14,
	PostGamePlayersDisappear = 5,
	PostGameBordersResize,
	GameOverButtonsAppear,
	InGameOver,
	CharacterStoreButtonsAppear,
	InCharacterStore,
	CoinStoreButtonsAppear,
	InCoinStore,
	MenuButtonsDisappear
}
