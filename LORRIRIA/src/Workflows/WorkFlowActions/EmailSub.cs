/*
 * Abstract base for an item that holds a fixed name and description and turns a list of trigger
 * execution results into a string through GetSub, which each subclass implements.
 */
using System.Collections.Generic;
using LORRIRIA.Database;
using LORRIRIA.Workflows.WorkFlowTriggers;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class EmailSub
    {
        #region Properties (2) 

        public string Name { get; private set; }

        public string Description { get; private set; }


        #endregion Properties 

        public EmailSub(string name, string description)
        {
            Name = name;
            Description = description;
        }

        #region Public Methods (1) 

        public abstract string GetSub(IList<TriggerExecutionResult> results);

        #endregion Public Methods 
    }
}
