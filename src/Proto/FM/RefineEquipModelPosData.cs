namespace Lannono.Proto.FM
{
    /// <summary>
    /// Where the refine screen's preview places and turns the model of one equip (id is the equip's data id).
    /// </summary>
    public class RefineEquipModelPosData
    {
        public int id;
        public float origin_rotate_x;
        public float origin_rotate_z;
        public float refine_scale;
        public float refine_pos_x;
        public float refine_pos_y;
        public float refine_pos_z;
        public float refine_rotate_x;
        public float refine_rotate_y;
        public float refine_rotate_z;
    }
}
