using System;
using System.Collections.Generic;

namespace Common.Managers {
    // Base of the app-wide managers: plain objects, one of each type, made on first use.
    public abstract class Manager {
        private static Dictionary<Type, Manager> managers = new Dictionary<Type, Manager>();

        public static T Get<T>() where T : Manager, new() {
            Manager manager;
            if (!managers.TryGetValue(typeof(T), out manager)) {
                manager = new T();
                managers.Add(typeof(T), manager);
            }
            return (T) manager;
        }
    }
}
