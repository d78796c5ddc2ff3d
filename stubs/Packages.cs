// Stand-ins for the asset packages the scripts use: FPS Builder (GameBuilders.FPSBuilder: the
// gameplay manager that hands out action maps, the Gun that raises OnRaycastHit for a hit of its
// forward ray while its fire action is pressed, spending a round of the weapon manager's ammo
// a shot and firing none at 0, the weapon manager's ammo count), the two
// camera filter components, Tiny's Trail, Brivivik's GameMenuController, and the namespaces
// UnityStandardAssets.CinematicEffects and UnityEngine.UIElements that scripts import but do not
// use. Only the members the scripts call.
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GameBuilders.FPSBuilder.Core
{
    /// <summary>The one instance in the scene, made when there is none.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance
        {
            get
            {
                T found = FindObjectOfType<T>();
                return found != null ? found : new GameObject(typeof(T).Name).AddComponent<T>();
            }
        }
    }
}

namespace GameBuilders.FPSBuilder.Core.Managers
{
    public class GameplayManager : Singleton<GameplayManager>
    {
        public InputActionAsset inputActions;

        /// <summary>The named map of the input asset, enabled.</summary>
        public InputActionMap GetActionMap(string mapName)
        {
            InputActionMap map = inputActions.FindActionMap(mapName);
            map.Enable();
            return map;
        }
    }
}

namespace GameBuilders.FPSBuilder.Core.Player
{
    public class FirstPersonCharacterController : MonoBehaviour { }
}

namespace GameBuilders.FPSBuilder.Core.Inventory
{
    public class AmmoType : ScriptableObject { }

    public class WeaponManager : MonoBehaviour
    {
        public int ammo = 30;
        public int maxAmmo = 30;

        /// <summary>Raises the ammo the player can hold by the amount, and gives it.</summary>
        public void MaxAmmoPlus1(int amount)
        {
            maxAmmo += amount;
            ammo += amount;
        }

        /// <summary>Refills the ammo to its maximum.</summary>
        public void GetAmmoOriginal2() { ammo = maxAmmo; }
    }
}

namespace GameBuilders.FPSBuilder.Core.Weapons
{
    public class GunData : ScriptableObject
    {
        public float MaximumSpread = 1f;
    }

    public class Gun : MonoBehaviour
    {
        public float range = 100f;
        public float fireInterval = 0.1f;
        float nextShot;

        public event Action<RaycastHit> OnRaycastHit;

        void Update()
        {
            InputAction fire = Singleton<Managers.GameplayManager>.Instance.GetActionMap("Weapons").FindAction("Fire");
            Inventory.WeaponManager weapons = FindObjectOfType<Inventory.WeaponManager>();
            if (fire.ReadValue<float>() < 0.5f || Time.time < nextShot || weapons.ammo <= 0) return;
            nextShot = Time.time + fireInterval;
            weapons.ammo--;
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, range)) OnRaycastHit?.Invoke(hit);
        }
    }
}

public class CameraFilterPack_AAA_Blood_Hit : MonoBehaviour { }
public class CameraFilterPack_FX_Plasma : MonoBehaviour { }

namespace Tiny
{
    public class Trail : MonoBehaviour { }
}

namespace BrivivikMenuController
{
    public class GameMenuController : MonoBehaviour { }
}

namespace UnityStandardAssets.CinematicEffects
{
    /// <summary>Nothing of this namespace is used; this type only lets its using line resolve.</summary>
    internal class Unused { }
}

namespace UnityEngine.UIElements
{
    /// <summary>Nothing of this namespace is used; this type only lets its using line resolve.</summary>
    internal class Unused { }
}
