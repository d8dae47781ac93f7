/*
 * Builds each name by joining one random word from each of two fixed eight-word lists. Awake
 * registers the instance as core so that callers can reach it through that field.
 */
using UnityEngine;

// made-up level and player names for online levels
public class BelviriaProceduralNameGenerator : BelviriaMonoBehaviour
{
	public static BelviriaProceduralNameGenerator core;
	
	string[] levelAdjectives = new string[] {"Sunny", "Misty", "Windy", "Lonely", "Hidden", "Crumbly", "Tricky", "Sleepy"};
	string[] levelPlaces = new string[] {"Meadow", "Garden", "Island", "Valley", "Forest", "Field", "Path", "Hill"};
	string[] playerAdjectives = new string[] {"Happy", "Brave", "Lucky", "Fluffy", "Quick", "Tiny", "Clever", "Jolly"};
	string[] playerAnimals = new string[] {"Bunny", "Fox", "Panda", "Kitten", "Otter", "Hamster", "Puppy", "Koala"};
	
	void Awake()
	{
		core = this;
	}
	
	string Pick(string[] words)
	{
		// Random.Range with ints leaves out the upper bound, so the index runs from 0 to Length -
		// 1.
		return words[Random.Range(0, words.Length)];
	}
	
	public string GetRandomLevelName()
	{
		return Pick(levelAdjectives) + " " + Pick(levelPlaces);
	}
	
	// no spaces: the name goes into a request as it is
	public string GetRandomPlayerName()
	{
		// The number runs from 1 to 99, giving for example LuckyOtter42.
		return Pick(playerAdjectives) + Pick(playerAnimals) + Random.Range(1, 100);
	}
}
