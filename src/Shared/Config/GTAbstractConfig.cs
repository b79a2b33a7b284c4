/*
 * Base for string key/value settings: the constructor loads them through the subclass's Read and
 * registers SaveAtEnd for the pre-shutdown message. Set and Remove change the dictionary and call
 * Write at once.
 */
using System.Collections.Generic;
using GARDENOR.Context;
using NLog;
using Shared.Messages;
using Shared.Messages.Impl;

namespace Shared.Config
{
    public abstract class GTAbstractConfig
    {
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(GTAbstractConfig).ToString());
        protected readonly GTAppContext _appContext;

        protected abstract void Read();

        protected abstract void SaveAtEnd(object recipient, GTPreShutdownMessage obj);

        protected abstract void Write();

        protected Dictionary<string, string> Config = new();

        protected GTAbstractConfig(GTAppContext appContext)
        {
            _appContext = appContext;
            // Read is a virtual call made from the base constructor, so it runs before any
            // subclass constructor body.
            Read();
            GTMessenger.Register<GTPreShutdownMessage>(this, SaveAtEnd);
        }

        public string Get(string key, string defaultValue = null)
        {
            return !Config.TryGetValue(key, out var s) ? defaultValue : s;
        }

        public void Remove(string key)
        {
            // Write runs even when the key was absent.
            if (Config.ContainsKey(key))
            {
                Config.Remove(key);
            }

            Write();
        }

        public void Set(string key, string value)
        {
            Logger.Debug("Set {0} to {1}", key, value);
            Config[key] = value;
            Write();
            // Both value arguments are equal here, since Config[key] was just assigned.
            GTMessenger.Send(new GTConfigChangeMessage(key, value, Config[key]));
        }
    }
}
