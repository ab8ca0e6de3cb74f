namespace Velteto.BodeAnalyzer
{
}
