/*
 * Base for animal bots: a water mask, abstract health, and a HealthChanged event raised by
 * ChangedHealth.
 */
using System;
using UnityEngine;

namespace VallaTra.Game
{
	public abstract class AnimalBotBase : Bot
	{
		public LayerMask waterMask;
		public abstract float CurrHealth { get; set; }
		public abstract float MaxHealth { get; set; }
		
		public event Action HealthChanged;
        
		public void ChangedHealth()
		{
			HealthChanged?.Invoke();
		}
	}
}
