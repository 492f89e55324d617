/*
 * Editor-created asset holding the enemy creature list, each entry with a name, image ID, health
 * and damage values.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "BattleCreatures/EnemyDB", order = 1)]
public class EnemyCreatureDatabase : ScriptableObject
{

    public List<EnemyCreature> _enemies;

}

[System.Serializable]
public class EnemyCreature
{
 
    public string creatureName;
    public string creatureImageID;
    public int health;
    public List<int> dmg;

}
