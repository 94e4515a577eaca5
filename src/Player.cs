/*
 * Holds the player's observable state, initialised from a PlayerConfig: health, invincibility, the
 * current camp and the unlocked camps. Property changes notify through SetProperty, and game
 * events are broadcast through Globals. All damage passes through _DealDamage, which clamps health
 * at zero, broadcasts a hurt event, and broadcasts a death event when health reaches zero. Contact
 * damage is skipped while invincible, but fall damage is not. Camps cycle through the unlocked
 * list in both directions, with wraparound.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using UnityEngine;

namespace MaskRush
{
    [System.Serializable]
    internal class Player : ObservableObject
    {
        private readonly PlayerConfig _config;

        [SerializeField] private int health;

        public int Health
        {
            get => health;
            private set => SetProperty(ref health, value);
        }

        [SerializeField] private bool isInvincible;

        public bool IsInvincible
        {
            get => isInvincible;
            set => SetProperty(ref isInvincible, value);
        }

        public bool IsDead => Health <= 0;

        [SerializeField] private PlayerCamp camp;

        private readonly List<PlayerCamp> _unlockedCamps;
        public IReadOnlyList<PlayerCamp> UnlockedCamps => _unlockedCamps;

        public PlayerCamp Camp
        {
            get => camp;
            private set
            {
                // SetProperty returns true only when the value changes, so reselecting the current
                // camp broadcasts no PlayerCampChangeEvent.
                if (SetProperty(ref camp, value))
                {
                    Globals.Instance.Events.Broadcast(new PlayerCampChangeEvent(value));
                }
            }
        }

        private Vector3 _position;
        public float PositionX => _position.x;

        public Player(PlayerConfig config)
        {
            _config = config;
            health = config.initialHealth;
            // ToList gives the player its own list, so unlocking camps leaves the config's
            // collection unchanged.
            _unlockedCamps = config.initialUnlockedCamps.ToList();
            // Assigning the field directly raises no change notification and no event.
            camp = config.initialCamp;
        }

        public void TrySwitchCamp(PlayerCamp newCamp)
        {
            if (!_unlockedCamps.Contains(newCamp))
            {
                return;
            }

            Camp = newCamp;
        }

        public PlayerCamp SwitchToNextCamp()
        {
            // If the current camp is not unlocked, IndexOf returns -1 and the first camp is
            // chosen. With unlocked camps [A, B, C] and camp C, index 3 wraps to 0, giving A.
            int index = _unlockedCamps.IndexOf(Camp) + 1;
            if (index >= _unlockedCamps.Count)
            {
                index = 0;
            }

            PlayerCamp newCamp = _unlockedCamps[index];
            Camp = newCamp;
            return newCamp;
        }

        public PlayerCamp SwitchToPrevCamp()
        {
            // With camp A at index 0, -1 wraps to the last camp.
            int index = _unlockedCamps.IndexOf(Camp) - 1;
            if (index < 0)
            {
                index = _unlockedCamps.Count - 1;
            }

            PlayerCamp newCamp = _unlockedCamps[index];
            Camp = newCamp;
            return newCamp;
        }

        public void UnlockCamp(PlayerCamp newCamp)
        {
            // Nothing checks for duplicates; unlocking a camp twice lists it twice, and cycling
            // then visits it twice.
            _unlockedCamps.Add(newCamp);
            Globals.Instance.Events.Broadcast(new PlayerCampUnlockEvent());
        }

        public void TryDealContactDamage(int damage)
        {
            if (IsInvincible || IsDead)
            {
                return;
            }

            _DealDamage(damage);
        }

        public void TryDealFallDamage(int damage)
        {
            if (IsDead)
            {
                return;
            }

            _DealDamage(damage);
            Globals.Instance.Events.Broadcast(new PlayerFellEvent());
        }

        private void _DealDamage(int damage)
        {
            // For example, health 3 and damage 5 deal 3, leaving 0 and triggering death. Negative
            // damage becomes 0 but still broadcasts a hurt event.
            damage = Mathf.Clamp(damage, 0, Health);
            Health -= damage;
            Globals.Instance.Events.Broadcast(new PlayerHurtEvent());
            if (Health <= 0)
            {
                // LevelFlow listens for this event to stop the level sequence.
                Globals.Instance.Events.Broadcast(new PlayerDeathEvent());
            }
        }

        public void Regenerate(int regeneratedHealth)
        {
            if (IsDead)
            {
                return;
            }

            // For example, with max health 10 and health 8, regenerating 5 adds only 2.
            regeneratedHealth = Mathf.Clamp(regeneratedHealth, 0, _config.maxHealth - Health);
            Health += regeneratedHealth;
        }

        public void ToggleInvincible(bool enabled)
        {
            IsInvincible = enabled;
        }

        public void SyncPosition(Vector3 position)
        {
            _position = position;
        }
    }
}
