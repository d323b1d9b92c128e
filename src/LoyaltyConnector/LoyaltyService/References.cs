namespace LoyaltyConnector.LoyaltyService {
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void CreateAccountCompletedEventHandler(object sender, CreateAccountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void DisableAccountsCompletedEventHandler(object sender, DisableAccountsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void HelloWorldCompletedEventHandler(object sender, HelloWorldCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void LogOutCompletedEventHandler(object sender, LogOutCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void ResumeAccountCompletedEventHandler(object sender, ResumeAccountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void ResumeAccountsCompletedEventHandler(object sender, ResumeAccountsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void SuspendAccountCompletedEventHandler(object sender, SuspendAccountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void SuspendAccountsCompletedEventHandler(object sender, SuspendAccountsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void cancelPointsToOrderCompletedEventHandler(object sender, cancelPointsToOrderCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void commitPointsToOrderCompletedEventHandler(object sender, commitPointsToOrderCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void getAccountSummaryCompletedEventHandler(object sender, getAccountSummaryCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void getAccountToCommitCompletedEventHandler(object sender, getAccountToCommitCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void getOrderSummary2CompletedEventHandler(object sender, getOrderSummary2CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void getOrderSummaryCompletedEventHandler(object sender, getOrderSummaryCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void makeDepositCompletedEventHandler(object sender, makeDepositCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void makeDepositsCompletedEventHandler(object sender, makeDepositsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void setAccountPointsValuesCompletedEventHandler(object sender, setAccountPointsValuesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void setAccountsPointsValuesCompletedEventHandler(object sender, setAccountsPointsValuesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
    public delegate void setTransactionStateFilterCompletedEventHandler(object sender, setTransactionStateFilterCompletedEventArgs e);
}
