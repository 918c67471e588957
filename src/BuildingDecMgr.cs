/*
 * Keeps one decoration record per building type and shows or hides it through the scene controller
 * that matches the record's scene level. addDecration stores and displays, delDecration hides and
 * forgets, and needDecration looks up what is stored. All three share the hashtable of the lazily
 * created single instance.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;
[Serializable]
public class BuildingDecMgr : object
{
        /// <summary>
        /// Describes one decoration; slotId may be negative, and then nothing is shown until the
        /// slot is resolved on removal.
        /// </summary>
        [Serializable]
        public new class DecrationInfor : object
        {
                public int slotId;
                public int buildingType;
                public string textureName;
                public int sceneLevel;
                public int priority;
        }

        
        [NonSerialized]
        public static  BuildingDecMgr instance;
        
        /// <summary>
        /// Maps buildingType to its DecrationInfor, so at most one decoration exists per building
        /// type.
        /// </summary>
        private  Hashtable decHash;
        
        public BuildingDecMgr()
        {
                decHash = new Hashtable();
        }
        
        public static  BuildingDecMgr getInstance()
        {
                if (BuildingDecMgr.instance == null)
                {
                        BuildingDecMgr.instance = new BuildingDecMgr();
                }
                return BuildingDecMgr.instance;
        }
        
        public virtual  void  addDecration(BuildingDecMgr.DecrationInfor infor)
        {
                // A second record for a type already stored is ignored entirely, so the first one
                // stays and is not redisplayed.
                if (!decHash.Contains(infor.buildingType))
                {
                        decHash.Add(infor.buildingType, infor);
                        SlotBuildController ctrl = chooseController(infor.sceneLevel);
                        // The record is kept even when it cannot be shown, for example with slotId
                        // -1 or a scene level that has no controller.
                        if (ctrl != null && infor.slotId >= 0)
                        {
                                ctrl.showDecration(infor, null);
                        }
                }
        }
        
        public virtual  void  delDecration(int buildingType)
        {
                if (decHash.Contains(buildingType))
                {
                        BuildingDecMgr.DecrationInfor infor = (decHash[buildingType] as BuildingDecMgr.DecrationInfor);
                        // A record stored without a slot is resolved to the building's current
                        // position here so that it can be hidden.
                        if (infor.slotId < 0)
                        {
                                infor.slotId = Building.instance().getPositionForType(infor.buildingType);
                        }
                        SlotBuildController ctrl = chooseController(infor.sceneLevel);
                        if (ctrl != null && infor.slotId >= 0)
                        {
                                ctrl.hideDecration(infor, null);
                        }
                        // Removal happens whether or not a controller or slot was found.
                        decHash.Remove(buildingType);
                }
        }
        
        private  SlotBuildController chooseController(int sceneLevel)
        {
                SlotBuildController ctrl = null;
                // Only the city and field levels map to controllers; any other level yields null,
                // and callers then skip display.
                if (sceneLevel == GameMain.CITY_SCENCE_LEVEL)
                {
                        ctrl = GameMain.instance().getCityController();
                }
                else if (sceneLevel == GameMain.FIELD_SCENCE_LEVEL)
                {
                        ctrl = GameMain.instance().getFieldController();
                }
                return ctrl;
        }
        
        public virtual  BuildingDecMgr.DecrationInfor needDecration(int buildingType)
        {
                BuildingDecMgr.DecrationInfor item = null;
                if (decHash.Contains(buildingType))
                {
                        item = (decHash[buildingType] as BuildingDecMgr.DecrationInfor);
                }
                return item;
        }
}
