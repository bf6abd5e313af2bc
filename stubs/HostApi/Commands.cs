// Stand-in for the host editor's API: custom commands and command modules, written from what
// src/ calls.
using System;

namespace Sony.Vegas
{
    public enum CommandCategory
    {
        Tools
    }

    /// <summary>
    /// A command a plug-in module hands to the host; the host invokes it with DoInvoke.
    /// </summary>
    public class CustomCommand
    {
        public CustomCommand(CommandCategory category, string name)
        {
            this.Category = category;
            this.Name = name;
            this.CanAddToToolbar = true;
            this.CanAddToMenu = true;
            this.CanAddToKeybindings = true;
        }

        public CommandCategory Category { get; private set; }

        public string Name { get; private set; }

        public bool CanAddToToolbar { get; set; }

        public bool CanAddToMenu { get; set; }

        public bool CanAddToKeybindings { get; set; }

        public event EventHandler Invoked;

        /// <summary>
        /// The host's way to run the command.
        /// </summary>
        public void DoInvoke()
        {
            this.OnInvoked(EventArgs.Empty);
        }

        protected virtual void OnInvoked(EventArgs args)
        {
            EventHandler handler = this.Invoked;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    public interface ICustomCommandModule
    {
        void InitializeModule(Vegas vegas);

        System.Collections.ICollection GetCustomCommands();
    }
}
