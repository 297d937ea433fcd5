/*
 * Enumerates the values of enum type T in the order Enum.GetValues returns them. It also hands
 * them out one per GetNext call through a single stored enumerator that wraps around. Enumerating
 * with foreach uses a fresh enumerator and does not move that cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VallaTra.Utils {
    public class EnumGenerator<T> : IEnumerable<T> {
        private readonly IEnumerable<T> enumValues;
        private readonly IEnumerator<T> enumEnumerator;

        public EnumGenerator() {
            enumValues = GetEnumValues();
            enumEnumerator = enumValues.GetEnumerator();
        }

        private IEnumerable<T> GetEnumValues() {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public IEnumerator<T> GetEnumerator() {
            return enumValues.GetEnumerator();
        }

        /// <summary>
        /// Restarts from the first value after the last one; for SkillData.Gender, successive calls
        /// give Male, Female, Male.
        /// </summary>
        public T GetNext() {
            bool moveResult = enumEnumerator.MoveNext();
            if(!moveResult) {
                enumEnumerator.Reset();
                enumEnumerator.MoveNext();
            }
            return enumEnumerator.Current;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
