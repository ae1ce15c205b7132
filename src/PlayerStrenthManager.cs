/*
 * Lazily created shared holder of the last selected player id and an index passed between pages;
 * DisposeInstance drops it, so the next GetInstance starts fresh.
 */
using UnityEngine;

public class PlayerStrenthManager {
    private static PlayerStrenthManager _instance;
    //用于传送参数的值
    public ulong lastSelectPlayerId;
    public int selectIndex;
    public PlayerStrenthManager() {
    }

    public static PlayerStrenthManager GetInstance() {
        if (_instance == null) {
            _instance = new PlayerStrenthManager();
        }
        return _instance;
    }

    public static void DisposeInstance() {
        _instance = null;
    }

}
