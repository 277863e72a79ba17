namespace Evrinor.Core.Models
{
    /// <summary>
    /// A named unit with two amounts, one to deliver and one to retrieve, both kept as doubles.
    /// Note that the constructor takes retrieve before deliver.
    /// </summary>
    public class Unit
    {
        public Unit(string unitName, double retrieve, double deliver)
        {
            this.UnitName = unitName;
            this.Retrieve = retrieve;
            this.Deliver = deliver;
        }

        public string UnitName { get; set; }

        public double Deliver { get; set; }

        public double Retrieve { get; set; }
    }
}
