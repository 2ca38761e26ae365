/*
 * Holds per-ship stats set in the Inspector. If ShortName is left empty, Awake derives it from the
 * object's name.
 */
using System;

using UnityEngine;

public class ShipDetail : MonoBehaviour
{
	public string ShortName;
	public int BombBays = 0;
	public float Speed = 0.75f;
	public float Agility = 0.75f;
	public float FirePower = 0.75f;
	public float Shield = 0.75f;
	
	public float MaxSpeed = 100.0f;
	public int Canons = 2;
	
	public void Awake()
	{
		// Fill in some values if user doesnt
		if (ShortName == null || ShortName == string.Empty)
		{
			ShortName = GenerateShortName(gameObject.name);
		}
	}
	
	public void Start()
	{
		
	}
	
	public void Update()
	{
		
	}
	
	protected string GenerateShortName(string name)
	{
		// Only spaces are removed, so "Big Ship" becomes "BigShip".
		return name.Replace(" ", string.Empty);
	}
}
