// Stands in for the Json library (namespace Json): LevelData imports it and calls nothing in it.
namespace Json
{
}
