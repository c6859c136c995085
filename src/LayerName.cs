/*
 * Caches Unity layer names with their bit masks and layer indices for raycasts and layer checks.
 * Static fields initialise in declaration order on first use, so each mask and index is looked up
 * once from the names above it. Reassigning a name string later does not update them.
 */
using UnityEngine;

public static class LayerName
{
    public static string Default = "Default";
    public static string UI = "UI";
    public static string Water = "Water";
    public static string MainRole = "MainRole";
    public static string Role = "Role";
    public static string Monster = "Monster";
    public static string Trigger = "Trigger";
    public static string FX = "FX";
    public static string Story = "Story";
    public static string Terrain = "Terrain";
    public static string Scene = "Scene";

    /// <summary>
    /// GetMask gives a bit mask: a layer at index 8 gives 1 &lt;&lt; 8 = 256, and an undefined name
    /// gives 0. Masks can be OR-ed together, as InputManager does for clicks.
    /// </summary>
    public static int DefaultMask = LayerMask.GetMask(Default);
    public static int UIMask = LayerMask.GetMask(UI);
    public static int WaterMask = LayerMask.GetMask(Water);
    public static int MainRoleMask = LayerMask.GetMask(MainRole);
    public static int RoleMask = LayerMask.GetMask(Role);
    public static int MonsterMask = LayerMask.GetMask(Monster);
    public static int TriggerMask = LayerMask.GetMask(Trigger);
    public static int FXMask = LayerMask.GetMask(FX);
    public static int StoryMask = LayerMask.GetMask(Story);
    public static int TerrainMask = LayerMask.GetMask(Terrain);
    public static int SceneMask = LayerMask.GetMask(Scene);


    /// <summary>
    /// NameToLayer gives the index itself, such as 8, or -1 for an undefined name. Use these for
    /// GameObject.layer, not as raycast masks.
    /// </summary>
    public static int DefaultLayer = LayerMask.NameToLayer(Default);
    public static int UILayer = LayerMask.NameToLayer(UI);
    public static int WaterLayer = LayerMask.NameToLayer(Water);
    public static int RoleLayer = LayerMask.NameToLayer(Role);
    public static int MonsterLayer = LayerMask.NameToLayer(Monster);
    public static int TriggerLayer = LayerMask.NameToLayer(Trigger);
    public static int FXLayer = LayerMask.NameToLayer(FX);
    public static int StoryLayer = LayerMask.NameToLayer(Story);
    public static int TerrainLayer = LayerMask.NameToLayer(Terrain);
    public static int SceneLayer = LayerMask.NameToLayer(Scene);

}
