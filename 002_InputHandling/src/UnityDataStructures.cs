// PlayerData.cs imports this namespace but uses none of its types; declaring it is enough for the using to compile.
namespace UnityDataStructures { }
