public partial class AdsFlowStrategyBasic : IAdsFlowStrategy
{
}
