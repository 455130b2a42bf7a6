/*
 * A lookup of oxygen tank kinds by title, with the tanks of each kind.
 */
namespace Re3ayaApp.Models
{
    using System.Collections.Generic;
    
    public partial class OxygenTankType
    {
        public OxygenTankType()
        {
            this.HospitalOxygenTanks = new HashSet<HospitalOxygenTank>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
    
        public virtual ICollection<HospitalOxygenTank> HospitalOxygenTanks { get; set; }
    }
}
