public partial class AdsFlowStrategyMedium : IAdsFlowStrategy
{
}
