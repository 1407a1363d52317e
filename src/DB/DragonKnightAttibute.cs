namespace DB
{
    /// <summary>
    /// The dragon knight's attributes; Type names the ones battle buffs and spells add to.
    /// </summary>
    public class DragonKnightAttibute
    {
        public enum Type
        {
            FireDamge,
            NaturalDamge,
            WaterDamge
        }
    }
}
