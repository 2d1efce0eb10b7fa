namespace PC.Logistics
{
    public class PCResourceAsset : PCAsset<PCDataNamedTuple>
    {
        /// <summary>
        /// The icon as a sprite tag of rich text.
        /// </summary>
        public string TextIcon => $"<sprite name=\"{this.Icon.name}\">";
    }
}
