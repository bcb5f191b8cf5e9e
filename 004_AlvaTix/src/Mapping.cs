/*
 * Pairs a domain element with a key and a display name, all settable after construction.
 */
using AlvaTix.DomainObjects;

namespace AlvaTix
{
   public class Mapping
   {
      public Element Task { get; set; }
      public string Key { get; set; }
      public string Name { get; set; }

      public Mapping (Element task, string key, string name)
      {
         Task = task;
         Key = key;
         Name = name;
      }


   }
}
