/*
 * Pairs a premise test with a conclusion action; the agent's life cycle runs each conclusion only
 * when its premise returns true.
 */
using System;

namespace PremierTest
{
    /// <summary>
    /// RULE
    /// </summary>
    public class Rule
    {
        public Func<bool> premise;

        /// <summary>
        /// The agent's life cycle discards this returned bool.
        /// </summary>
        public Func<bool> conclusion;

        private RulesDB rulesDB;

        public Rule( RulesDB _rulesDB, Func<bool> _premise, Func<bool> _conclusion)
        {
            rulesDB = _rulesDB;
            premise = _premise;
            conclusion = _conclusion;
        }

    }
}
