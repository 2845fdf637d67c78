/*
 * Defines four fixed, named sets of play parameters and a way to pick one of them at random. The
 * private constructor means these four static instances are the only ones, and PlayerStrategies
 * fixes their index order.
 */
namespace MilleBornes {
	using System;

    public class PlayerGameStrategy {
        /// <summary>
        /// Constructor arguments in order: name, the two percentages, then the aWeight and rWeight
        /// values.
        /// </summary>
        public static PlayerGameStrategy PGSAttacker = new PlayerGameStrategy("ATTACKER", 70, 80, 50, 0);
        public static PlayerGameStrategy PGSDefender = new PlayerGameStrategy("DEFENDER", 100, 0, 0, 70);
        public static PlayerGameStrategy PGSStranger = new PlayerGameStrategy("STRANGER", 50, 50, 30, 30);
        public static PlayerGameStrategy PGSRunner = new PlayerGameStrategy("RUNNER", 0, 0, 0, 50);
        // 0 - PGSStranger, 1 - PGSDefender, 2 - PGSAttacker, 3 - PGSRunner
        public static PlayerGameStrategy[] PlayerStrategies = new PlayerGameStrategy[] { PGSStranger, PGSDefender, PGSAttacker, PGSRunner };

        public static PlayerGameStrategy RandomStrategy {
            get {
                // The index comes from Rnd.Next called with the array length.
                return PlayerStrategies[Rnd.Next(PlayerStrategies.Length)];
            }
        }

        private int prcBtwEndLimitAndGo;
        private int prcBtwAttackAndGo;

        private int aWeight;
        private int rWeight;

        private String name;

        /// <summary>
        /// Private, so no strategies beyond the four static ones can be created.
        /// </summary>
        private PlayerGameStrategy(String name, int prcELG, int prcAG, int aWeight, int rWeight) {
            this.name = name;
            this.prcBtwEndLimitAndGo = prcELG;
            this.prcBtwAttackAndGo = prcAG;
            this.aWeight = aWeight;
            this.rWeight = rWeight;
        }

        public int PrcEndLimitAndGo {
            get { return prcBtwEndLimitAndGo; }
        }

        public int PrcBtwAttackAndGo {
            get { return prcBtwAttackAndGo; }
        }

        public int AWeight {
            get { return aWeight; }
        }

        public int RWeight {
            get { return rWeight; }
        }

        public String Name {
            get { return name; }
        }

        public override string ToString() {
            // Only the name and the two percentages are printed; the two weights are left out.
            return this.name + " (" + this.prcBtwEndLimitAndGo + "%, " + this.prcBtwAttackAndGo + "%)";
        }
    }
}
