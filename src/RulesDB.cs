using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// S1
// If the agent is at a position for the first time, then the current position has been visited.

// S2
// If the agent is at a position with a dead monster, then the monster is dead.

// S3
// If the agent is at a position with a portal, then he has won

// S4
// A wind check
// If a agent is not at a position with a wind, then neighbours don't have pits. 

// S5
// A monster check
// If a agent is not at a position with smell, then neighbours don't have monsters.

// S6
// If a agent is at a position with a monster that is not dead, he dies.

// S7
// A pit check
// If a agent is at a position with pit, then he dies.

// S8
// If the position has been shot, the agent remembers there is no monster there.

namespace PremierTest
{
	// A tool to keep track of RULES.
	public class RulesDB{

		// To retrieve variables.
		public Agent agent;
		public Grid environment;

		// To stock rules.
		public List<Rule> rules = new List<Rule>();

		// To run rules.
		public RulesDB(Agent ag, Grid map){
			// Getting variables.
			this.agent = ag;
			this.environment = map;

			// Creating rules. Perceptions are stored inside premisses and effects.
			CreateRules();
		} 

		private Case GetCase(){
			int[] pos = agent.GetPosition();
			if (environment == null){
				Debug.Log("No environment");
			}
			
			// The first coordinate from GetPosition is the first index of the grid. The same order
			// is used for both grids everywhere below.
			return environment.GetCase(pos[0], pos[1]);
		}

		// A set of rules is added to the list of rules.
		public void CreateRules(){
			//		PREMISES								EFFECTS
			// THE order in which the rules are added to the database right now corresonds to which one is tested first

			this.rules.Add(
				// First rule is the first listing special case
				new Rule(this,
					// The agent is at this position for the first time. This is the first rule.
					() => FirstVisit(),
					// He remembers the position is visited
					() => CurrentPositionHasBeenVisited()
					)
				);

			// Writes hasDeadMonster into the world as well as memory, so later checks on the same
			// cell see the monster as dead.
			this.rules.Add(
				new Rule(this,
					() => HasDeadMonster(),
					() => CurrentPositionHasDeadMonster()
					)
				);

			this.rules.Add(
				new Rule(this,
					// There is wind at current point.
					() => HasWind(),
					// Agent memorizes the perception.
					() => CurrentPositionHasWind()
					)
				);

			this.rules.Add(
				new Rule(this,
					// There is a smell in current point.
					() => HasSmell(),
					// Agent memorizes the perception.
					() => CurrentPositionHasSmell()
					)
				);

			this.rules.Add(
				new Rule(this,
					// There is a portal in current point.
					() => HasPortal(),
					// Agent has won and memorizes the portal.
					() => GoalAchieved()
					)
				);

			this.rules.Add(
				new Rule(this,
					() => HasPit(),
					() => CurrentPositionHasPit()
					)
				);

			this.rules.Add(
				new Rule(this, 
					() => HasMonster(),
					() => CurrentPositionHasMonster()
					)
				);

			// These clear neighbours in both memory and the real grid. A cell without smell or
			// wind removes monsters or pits from the world itself, not only from the agent's
			// belief.
			this.rules.Add(
				new Rule(this, 
					() => HasNoSmell(),
					() => NeighboursHaveNoMonster()
					)
				);

			this.rules.Add(
				new Rule(this,
					() => HasNoWind(),
					() => NeighboursHaveNoPit()
					)
				);

			// Death needs hasMonster and no hasDeadMonster in the world cell. The dead-monster
			// rule above writes hasDeadMonster into the world too, so a killed monster on this
			// cell does not trigger this rule.
			this.rules.Add(
				new Rule(this, 
					() => HasMonsterNotDead(),
					() => Die()
					)
				);

			// Pit is tested twice. The first rule only records the pit in memory and this one
			// kills the agent. Both fire on a pit cell.
			this.rules.Add(
				new Rule(this,
					() => HasPit(),
					() => Die()
					)
				);

			// Clears the monster only in the agent's memory. The world cell keeps hasMonster, so
			// HasMonsterNotDead still depends on hasDeadMonster being set there.
			this.rules.Add(
				new Rule(this,
					() => HasBeenShot(),
					() => CurrentPositionHasNoMonster()
					)
				);
		}


		////////////////////// PERCEPTIONS (PREMISSES) //////////////////////
		// Perceptions are read from the current case.

		public bool FirstVisit(){
			// Reads the world cell, not memory. It becomes false as soon as
			// CurrentPositionHasBeenVisited has run for this cell.
			return !GetCase().hasBeenVisited;
		}

		public bool HasWind(){
			return GetCase().hasWind;
		}

		public bool HasSmell(){
			return GetCase().hasSmell;
		}

		public bool HasNoWind(){
			return !GetCase().hasWind;
		}

		public bool HasNoSmell(){
			return !GetCase().hasSmell;
		}

		public bool HasPortal(){
			return GetCase().hasPortal;
		}

		public bool HasPit(){
			return GetCase().hasPit;
		}

		public bool HasMonster(){
			return GetCase().hasMonster;
		}

		public bool HasDeadMonster(){
			return GetCase().hasDeadMonster;
		}

		public bool HasBeenShot(){
			return GetCase().hasBeenShot;
		}

		/// <summary>
		/// True only when a monster is present and not marked dead. A dead monster alone never
		/// kills.
		/// </summary>
		public bool HasMonsterNotDead(){
			if (GetCase().hasMonster && !GetCase().hasDeadMonster){
				return true;
			}

			return false;
		}

		////////////////////// BLISS (EFFECTS) //////////////////////

		// Memory is kept.
		public bool CurrentPositionHasBeenVisited(){
			int[] pos = agent.GetPosition();
			// Visited is set in both grids. FirstVisit reads the world copy, so skipping the
			// second write would make this rule fire on every pass.
			agent.forest.environment[pos[0], pos[1]].hasBeenVisited = true;
			environment.environment[pos[0], pos[1]].hasBeenVisited = true;
			return true;
		}

		// Memory is kept.
		public bool NeighboursHaveNoMonster(){
			int[] pos = agent.GetPosition();
			// Updating inside agent's memory
			foreach(Case caseI in agent.forest.GetNeighbours(pos[0], pos[1])){
				caseI.hasMonster = false;
			}

			// We are always updating the actual environment - creating a rich bliss function
			foreach(Case caseI in environment.GetNeighbours(pos[0], pos[1])){
				caseI.hasMonster = false;
			}


			return true;
		}

		// Memory is kept.
		public bool GoalAchieved(){
			// The portal is recorded only in the agent's memory. The world cell is left unchanged.
			agent.goalAchieved = true;
			int[] pos = agent.GetPosition();
			agent.forest.environment[pos[0], pos[1]].hasPortal = true;
			return true;
		}

		// Memory is kept.
		public bool NeighboursHaveNoPit(){
			int[] pos = agent.GetPosition();
			// Updating inside agent's memory
			foreach(Case caseI in agent.forest.GetNeighbours(pos[0], pos[1])){
				caseI.hasPit = false;
			}

			// We are always updating the actual environment - creating a rich bliss function
			foreach(Case caseI in environment.GetNeighbours(pos[0], pos[1])){
				caseI.hasPit = false;
			}

			return true;
		}


		// Memory is kept.
		public bool CurrentPositionHasWind(){
			// Wind, smell, pit and monster perceptions are stored only in the agent's memory. The
			// world already holds them.
			int[] pos = agent.GetPosition();
			
			agent.forest.environment[pos[0], pos[1]].hasWind = true;

			return true;
		}

		// Memory is kept.
		public bool CurrentPositionHasSmell(){
			int[] pos = agent.GetPosition();
			
			agent.forest.environment[pos[0], pos[1]].hasSmell = true;
			return true;
		}

		// Memory is kept.
		public bool CurrentPositionHasPortal(){
			int[] pos = agent.GetPosition();
			
			agent.forest.environment[pos[0], pos[1]].hasPortal = true;

			return true;
		}
		
		// Memory is kept.
		public bool CurrentPositionHasPit(){
			int[] pos = agent.GetPosition();
			
			agent.forest.environment[pos[0], pos[1]].hasPit = true;

			return true;
		}

		public bool CurrentPositionHasNoPit(){
			int[] pos = agent.GetPosition();
			
			agent.forest.environment[pos[0], pos[1]].hasPit = false;


			return true;
		}

		// Memory is kept.
		public bool CurrentPositionHasMonster(){
			int[] pos = agent.GetPosition();
			
			agent.forest.environment[pos[0], pos[1]].hasMonster = true;

			return true;
		}

		public bool CurrentPositionHasNoMonster(){
			int[] pos = agent.GetPosition();
			
			agent.forest.environment[pos[0], pos[1]].hasMonster = false;

			return true;
		}

		public bool CurrentPositionHasDeadMonster(){
			int[] pos = agent.GetPosition();

			agent.forest.environment[pos[0], pos[1]].hasDeadMonster = true;
			environment.environment[pos[0], pos[1]].hasDeadMonster = true;
			return true;
		}

		/// <summary>
		/// Effects always return true and do not stop later rules, so rules after a death can still
		/// run.
		/// </summary>
		public bool Die(){
			agent.isDead = true;
			return true;
		}

	}
}
