public partial class AdsFlowStrategyAggressive : IAdsFlowStrategy
{
}
