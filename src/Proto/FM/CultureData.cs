namespace Lannono.Proto.FM
{
    /// <summary>
    /// How the free attribute points of a class (id) are shared out.
    /// </summary>
    public class ClassesPointData
    {
        public int id;
        public int strength_rate;
        public int magic_rate;
        public int spirit_rate;
    }

    /// <summary>
    /// A pet (id).
    /// </summary>
    public class PetData
    {
        public int id;
        public int color;
        public string name = "";
        public string desc = "";
        public string gain = "";
        public string feature = "";
    }

    /// <summary>
    /// The evolution of a pet (id).
    /// </summary>
    public class PetEvolutionData
    {
        public int id;
    }
}
