/*
 * Applies the equipment of the currently chosen team position to the EquipCurDress found on the
 * "Player_Item" child of this object's grandparent. SetEquipInfoInfo first resets the cuff, jersey
 * and shoes slots to default icons, then sets the icon of each matching item. SetEquipIconEffs
 * loads the star-trail effect bundle when it is missing, then SetEquipIconEff sets each matching
 * item's quality effect. Only the cuff, jersey and shoes types are handled; other equipment types
 * fall through the switch untouched.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RoleCardClick : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    /************************装备光效更换*****************************/
    IEnumerator SetEquipIconEffs()
    {
        if (!AssetsManager.GetInstance().IsExistObjectAsset("FX_Equip_Star_QTrailandmove"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("FX_Equip_Star_QTrailandmove", "effect/FX_Equip_Star_QTrailandmove.unity3d", false));
        }
        SetEquipIconEff();
    }
    void SetEquipIconEff()
    {
        // Items whose position differs from the chosen position are skipped in the loop below.
        List<EquipListInfo> _listEquip = EquipSystemMgr.GetInstance().GetExistEquipList();
        // Cast to byte so it compares directly with equip_eposition.
        byte _btemp = (byte)(RoleManager.getInstance().GetCurrentChoosePos());
        // Looks two levels up the hierarchy; when that object has no "Player_Item" child, nothing
        // is applied.
        Transform _teamTrans = transform.parent.parent.Find("Player_Item");

        foreach (EquipListInfo data in _listEquip)
        {
            if (data.equip_eposition == _btemp)
            {
                switch ((Equip_Type)data.btype)
                {
                    case Equip_Type.equip_cuff:
                        if (_teamTrans != null)
                        {
                            EquipCurDress _dress = _teamTrans.GetComponent<EquipCurDress>();
                            _dress.SetCurEquipIconEffect(data.equip_quility, Equip_Type.equip_cuff);
                        }
                        break;
                    case Equip_Type.equip_jersey:
                        if (_teamTrans != null)
                        {
                            EquipCurDress _dress = _teamTrans.GetComponent<EquipCurDress>();
                            _dress.SetCurEquipIconEffect(data.equip_quility, Equip_Type.equip_jersey);
                        }
                        break;
                    case Equip_Type.equip_shoes:
                        if (_teamTrans != null)
                        {
                            EquipCurDress _dress = _teamTrans.GetComponent<EquipCurDress>();
                            _dress.SetCurEquipIconEffect(data.equip_quility, Equip_Type.equip_shoes);
                        }
                        break;
                }
            }
        }
    }
    
    /************************装备图标更换*****************************/
    void SetEquipInfoInfo()
    {
        List<EquipListInfo> _listEquip = EquipSystemMgr.GetInstance().GetExistEquipList();
        byte _btemp = (byte)(RoleManager.getInstance().GetCurrentChoosePos());
        Transform _teamTrans = transform.parent.parent.Find("Player_Item");

        if (_teamTrans != null)
        {
            EquipCurDress _dress = _teamTrans.GetComponent<EquipCurDress>();
            // Resetting first means a slot with nothing equipped at this position shows its
            // default icon rather than an earlier one.
            _dress.SetDefaltEquipIcon(Equip_Type.equip_cuff);
            _dress.SetDefaltEquipIcon(Equip_Type.equip_jersey);
            _dress.SetDefaltEquipIcon(Equip_Type.equip_shoes);
        }
        foreach (EquipListInfo data in _listEquip)
        {
            if (data.equip_eposition == _btemp)
            {
                switch ((Equip_Type)data.btype)
                {
                    case Equip_Type.equip_cuff:
                        if (_teamTrans != null)
                        {
                            EquipCurDress _dress = _teamTrans.GetComponent<EquipCurDress>();
                            _dress.SetCurEquipIcon(data.equip_icon,Equip_Type.equip_cuff);
                        }
                        break;
                    case Equip_Type.equip_jersey:
                        if (_teamTrans != null)
                        {
                            EquipCurDress _dress = _teamTrans.GetComponent<EquipCurDress>();
                            _dress.SetCurEquipIcon(data.equip_icon, Equip_Type.equip_jersey);
                        }
                        break;
                    case Equip_Type.equip_shoes:
                        if (_teamTrans != null)
                        {
                            EquipCurDress _dress = _teamTrans.GetComponent<EquipCurDress>();
                            _dress.SetCurEquipIcon(data.equip_icon, Equip_Type.equip_shoes); 
                        }
                        break;
                }
            }
        }
      }
}
