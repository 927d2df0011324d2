/*
 * Serializable record of a saved construction: obj_count plus parallel arrays, indexed by object,
 * holding its type name, position, rotation and chaild_of value.
 */
using UnityEngine;

[System.Serializable]
internal class machine
{
    public int obj_count;

    public string[] object_tupe;

    public float[] obj_pos_x;
    public float[] obj_pos_y;
    public float[] obj_pos_z;

    public float[] obj_rot_x;
    public float[] obj_rot_y;
    public float[] obj_rot_z;

    public int[] chaild_of;
}
