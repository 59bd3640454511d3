/*
 * Abstract base for an email substitution that has a name and a description, both fixed at
 * construction; subclasses produce the substituted text from a list of trigger execution results.
 */
using System.Collections.Generic;

using LORRIRIA.Workflows.WorkFlowTriggers;


namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class EmailSub
    {
        private string _name;
        private string _description;

        public abstract string GetSub(IList<TriggerExecutionResult> results);

        public EmailSub(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            private set { _description = value; }
        }

    }
}
