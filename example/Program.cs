using System;
using System.Linq;
using System.Reflection;
class P { static void Main() {
  var asm = typeof(GameplayUI).Assembly;
  foreach (var t in asm.GetTypes().Where(t => typeof(UnityEngine.MonoBehaviour).IsAssignableFrom(t)).OrderBy(t=>t.FullName)) {
    Console.WriteLine(t.FullName + " : " + t.BaseType.Name);
    foreach (var f in t.GetFields(BindingFlags.Instance|BindingFlags.Public|BindingFlags.DeclaredOnly))
      Console.WriteLine("   " + f.FieldType.Name + " " + f.Name);
  }
}}
