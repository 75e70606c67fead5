/*
 * Holds a weapon's damage, id, hit chance and hit sound. hit only plays that sound at the target's
 * transform, and does nothing when no sound is set.
 */
using UnityEngine;

[System.Serializable]
public class Weapon
{
    public float damage = 0f;
    public string id = "";
	public AudioClip hitSound = null;
	public float hitChance = 1f;

    public Weapon()
    {
    }
    public Weapon(float damage)
    {
        this.damage = damage;
    }

	public void hit(GameObject target)
	{
		if (hitSound != null) {
			Utils.PlaySound (hitSound,target.transform,false);
		}
	}
}
