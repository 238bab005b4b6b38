#pragma warning disable 1591

namespace PTChainCalc {
    
    
    /// <summary>
    /// SingleSolution
    /// </summary>
    public partial class SingleSolution : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.wSingleSolutions = ((PTChainCalc.SingleSolution)(target));
            return;
            case 2:
            this.tabControl1 = ((System.Windows.Controls.TabControl)(target));
            return;
            case 3:
            this.tabItem1 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 4:
            this.grid2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.btnNext1 = ((System.Windows.Controls.Button)(target));
            
            #line 31 "..\..\SingleSolution.xaml"
            this.btnNext1.Click += new System.Windows.RoutedEventHandler(this.btnNext1_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            this.grid6 = ((System.Windows.Controls.Grid)(target));
            return;
            case 7:
            this.tbSprocketsSelection = ((System.Windows.Controls.TextBlock)(target));
            
            #line 130 "..\..\SingleSolution.xaml"
            this.tbSprocketsSelection.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.tbSprocketsSelection_MouseUp);
            
            #line default
            #line hidden
            return;
            case 8:
            this.tbHelp = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.grid7 = ((System.Windows.Controls.Grid)(target));
            return;
            case 10:
            this.image1 = ((System.Windows.Controls.Image)(target));
            return;
            case 11:
            this.textBlock1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.gridPowerCoeff = ((System.Windows.Controls.Grid)(target));
            return;
            case 13:
            this.lblPowerCorrTitle = ((System.Windows.Controls.Label)(target));
            return;
            case 14:
            this.lbl0 = ((System.Windows.Controls.Label)(target));
            return;
            case 15:
            this.tbTeethRangeMin = ((System.Windows.Controls.TextBox)(target));
            return;
            case 16:
            this.lbl4a = ((System.Windows.Controls.Label)(target));
            return;
            case 17:
            this.tbTeethRangeMax = ((System.Windows.Controls.TextBox)(target));
            return;
            case 18:
            this.lbl5 = ((System.Windows.Controls.Label)(target));
            return;
            case 19:
            this.tbTeethRangeStep = ((System.Windows.Controls.TextBox)(target));
            return;
            case 20:
            this.lbl6 = ((System.Windows.Controls.Label)(target));
            return;
            case 21:
            this.tbSpeedRangeMin = ((System.Windows.Controls.TextBox)(target));
            return;
            case 22:
            this.lbl7 = ((System.Windows.Controls.Label)(target));
            return;
            case 23:
            this.tbSpeedRangeMax = ((System.Windows.Controls.TextBox)(target));
            return;
            case 24:
            this.lbl8 = ((System.Windows.Controls.Label)(target));
            return;
            case 25:
            this.tbSpeedRangeStep = ((System.Windows.Controls.TextBox)(target));
            return;
            case 26:
            this.cmbChainType = ((System.Windows.Controls.ComboBox)(target));
            
            #line 172 "..\..\SingleSolution.xaml"
            this.cmbChainType.DropDownClosed += new System.EventHandler(this.cmbChainType_DropDownClosed);
            
            #line default
            #line hidden
            return;
            case 27:
            this.cmbChainSubType = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 28:
            this.gridPowerCoeff2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 29:
            this.lbl9 = ((System.Windows.Controls.Label)(target));
            return;
            case 30:
            this.lbl10 = ((System.Windows.Controls.Label)(target));
            return;
            case 31:
            this.lbl11 = ((System.Windows.Controls.Label)(target));
            return;
            case 32:
            this.lbl12 = ((System.Windows.Controls.Label)(target));
            return;
            case 33:
            this.lbl13 = ((System.Windows.Controls.Label)(target));
            return;
            case 34:
            this.tbRpmMin1 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 35:
            this.lbl14 = ((System.Windows.Controls.Label)(target));
            return;
            case 36:
            this.tbRpmMax1 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 37:
            this.tbTeethMin1 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 38:
            this.lbl15 = ((System.Windows.Controls.Label)(target));
            return;
            case 39:
            this.tbTeethMax1 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 40:
            this.tbCorr1 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 41:
            this.lbl16 = ((System.Windows.Controls.Label)(target));
            return;
            case 42:
            this.tbRpmMin2 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 43:
            this.lbl17 = ((System.Windows.Controls.Label)(target));
            return;
            case 44:
            this.tbRpmMax2 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 45:
            this.tbTeethMin2 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 46:
            this.lbl18 = ((System.Windows.Controls.Label)(target));
            return;
            case 47:
            this.tbTeethMax2 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 48:
            this.tbCorr2 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 49:
            this.lbl19 = ((System.Windows.Controls.Label)(target));
            return;
            case 50:
            this.tbRpmMin3 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 51:
            this.lbl20 = ((System.Windows.Controls.Label)(target));
            return;
            case 52:
            this.tbRpmMax3 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 53:
            this.tbTeethMin3 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 54:
            this.lbl21 = ((System.Windows.Controls.Label)(target));
            return;
            case 55:
            this.tbTeethMax3 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 56:
            this.tbCorr3 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 57:
            this.lbl22 = ((System.Windows.Controls.Label)(target));
            return;
            case 58:
            this.tbRpmMin4 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 59:
            this.lbl23 = ((System.Windows.Controls.Label)(target));
            return;
            case 60:
            this.tbRpmMax4 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 61:
            this.tbTeethMin4 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 62:
            this.lbl24 = ((System.Windows.Controls.Label)(target));
            return;
            case 63:
            this.tbTeethMax4 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 64:
            this.tbCorr4 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 65:
            this.lbl25 = ((System.Windows.Controls.Label)(target));
            return;
            case 66:
            this.tbRpmMin5 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 67:
            this.lbl26 = ((System.Windows.Controls.Label)(target));
            return;
            case 68:
            this.tbRpmMax5 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 69:
            this.tbTeethMin5 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 70:
            this.lbl27 = ((System.Windows.Controls.Label)(target));
            return;
            case 71:
            this.tbTeethMax5 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 72:
            this.tbCorr5 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 73:
            this.lbl28 = ((System.Windows.Controls.Label)(target));
            return;
            case 74:
            this.tbRpmMin6 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 75:
            this.lbl29 = ((System.Windows.Controls.Label)(target));
            return;
            case 76:
            this.tbRpmMax6 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 77:
            this.tbTeethMin6 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 78:
            this.lbl30 = ((System.Windows.Controls.Label)(target));
            return;
            case 79:
            this.tbTeethMax6 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 80:
            this.tbCorr6 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 81:
            this.btnResetPowCorr = ((System.Windows.Controls.Button)(target));
            
            #line 276 "..\..\SingleSolution.xaml"
            this.btnResetPowCorr.Click += new System.Windows.RoutedEventHandler(this.btnResetPowCorr_Click);
            
            #line default
            #line hidden
            return;
            case 82:
            this.btnOpenPowCorr = ((System.Windows.Controls.Button)(target));
            
            #line 288 "..\..\SingleSolution.xaml"
            this.btnOpenPowCorr.Click += new System.Windows.RoutedEventHandler(this.btnOpenPowCorr_Click);
            
            #line default
            #line hidden
            return;
            case 83:
            this.btnSavePowCorr = ((System.Windows.Controls.Button)(target));
            
            #line 294 "..\..\SingleSolution.xaml"
            this.btnSavePowCorr.Click += new System.Windows.RoutedEventHandler(this.btnSavePowCorr_Click);
            
            #line default
            #line hidden
            return;
            case 84:
            this.btnExcelPowCorr = ((System.Windows.Controls.Button)(target));
            
            #line 300 "..\..\SingleSolution.xaml"
            this.btnExcelPowCorr.Click += new System.Windows.RoutedEventHandler(this.btnExcelPowCorr_Click);
            
            #line default
            #line hidden
            return;
            case 85:
            this.gridDimensions = ((System.Windows.Controls.Grid)(target));
            return;
            case 86:
            this.grdChainTypes = ((System.Windows.Controls.Grid)(target));
            return;
            case 87:
            this.btnType1 = ((System.Windows.Controls.Button)(target));
            return;
            case 88:
            this.lblType1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 89:
            this.label3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 90:
            this.btnType2 = ((System.Windows.Controls.Button)(target));
            return;
            case 91:
            this.btnType3 = ((System.Windows.Controls.Button)(target));
            return;
            case 92:
            this.btnType4 = ((System.Windows.Controls.Button)(target));
            return;
            case 93:
            this.lblType2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 94:
            this.lblType3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 95:
            this.lblType4 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 96:
            this.lblType5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 97:
            this.btnType5 = ((System.Windows.Controls.Button)(target));
            return;
            case 98:
            this.btnType6 = ((System.Windows.Controls.Button)(target));
            return;
            case 99:
            this.lblType6 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 100:
            this.btnType7 = ((System.Windows.Controls.Button)(target));
            return;
            case 101:
            this.lblType7 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 102:
            this.btnType8 = ((System.Windows.Controls.Button)(target));
            return;
            case 103:
            this.lblType8 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 104:
            this.gridPowerCoeff3 = ((System.Windows.Controls.Grid)(target));
            return;
            case 105:
            this.label99 = ((System.Windows.Controls.Label)(target));
            return;
            case 106:
            this.tbPowerCorrection = ((System.Windows.Controls.TextBox)(target));
            return;
            case 107:
            this.cbMasterPowerCorr = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 108:
            this.label1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 109:
            this.tabItem2 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 110:
            this.grid4 = ((System.Windows.Controls.Grid)(target));
            return;
            case 111:
            this.btnNext2 = ((System.Windows.Controls.Button)(target));
            
            #line 464 "..\..\SingleSolution.xaml"
            this.btnNext2.Click += new System.Windows.RoutedEventHandler(this.btnNext2_Click);
            
            #line default
            #line hidden
            return;
            case 112:
            this.btnReset = ((System.Windows.Controls.Button)(target));
            
            #line 470 "..\..\SingleSolution.xaml"
            this.btnReset.Click += new System.Windows.RoutedEventHandler(this.btnReset_Click);
            
            #line default
            #line hidden
            return;
            case 113:
            this.btnBack2 = ((System.Windows.Controls.Button)(target));
            
            #line 476 "..\..\SingleSolution.xaml"
            this.btnBack2.Click += new System.Windows.RoutedEventHandler(this.btnBack2_Click);
            
            #line default
            #line hidden
            return;
            case 114:
            this.GridInput = ((System.Windows.Controls.Grid)(target));
            
            #line 484 "..\..\SingleSolution.xaml"
            this.GridInput.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.Grid_PreviewKeyDown);
            
            #line default
            #line hidden
            return;
            case 115:
            this.grid10 = ((System.Windows.Controls.Grid)(target));
            return;
            case 116:
            this.rectangle1 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 117:
            this.label17 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 118:
            this.textBlock2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 119:
            this.tbRP = ((System.Windows.Controls.TextBox)(target));
            
            #line 500 "..\..\SingleSolution.xaml"
            this.tbRP.KeyUp += new System.Windows.Input.KeyEventHandler(this.tbRP_KeyUp);
            
            #line default
            #line hidden
            
            #line 504 "..\..\SingleSolution.xaml"
            this.tbRP.LostFocus += new System.Windows.RoutedEventHandler(this.tbRP_LostFocus);
            
            #line default
            #line hidden
            return;
            case 120:
            this.btnSDriveR = ((System.Windows.Controls.Button)(target));
            return;
            case 121:
            this.textBlock3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 122:
            this.tbT = ((System.Windows.Controls.TextBox)(target));
            
            #line 516 "..\..\SingleSolution.xaml"
            this.tbT.KeyUp += new System.Windows.Input.KeyEventHandler(this.tbT_KeyUp);
            
            #line default
            #line hidden
            
            #line 520 "..\..\SingleSolution.xaml"
            this.tbT.LostFocus += new System.Windows.RoutedEventHandler(this.tbT_LostFocus);
            
            #line default
            #line hidden
            return;
            case 123:
            this.tbSF = ((System.Windows.Controls.TextBox)(target));
            
            #line 529 "..\..\SingleSolution.xaml"
            this.tbSF.LostFocus += new System.Windows.RoutedEventHandler(this.tbSF_LostFocus);
            
            #line default
            #line hidden
            return;
            case 124:
            this.btnSF = ((System.Windows.Controls.Button)(target));
            
            #line 533 "..\..\SingleSolution.xaml"
            this.btnSF.Click += new System.Windows.RoutedEventHandler(this.btnSF_Click);
            
            #line default
            #line hidden
            return;
            case 125:
            this.textBlock4 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 126:
            this.rectangle2 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 127:
            this.label18 = ((System.Windows.Controls.Label)(target));
            return;
            case 128:
            this.tbSDriveR = ((System.Windows.Controls.TextBox)(target));
            
            #line 542 "..\..\SingleSolution.xaml"
            this.tbSDriveR.KeyUp += new System.Windows.Input.KeyEventHandler(this.tbSpeeds_KeyUp);
            
            #line default
            #line hidden
            
            #line 545 "..\..\SingleSolution.xaml"
            this.tbSDriveR.LostFocus += new System.Windows.RoutedEventHandler(this.tbSDriveR_LostFocus);
            
            #line default
            #line hidden
            return;
            case 129:
            this.tbSDriveN = ((System.Windows.Controls.TextBox)(target));
            
            #line 555 "..\..\SingleSolution.xaml"
            this.tbSDriveN.KeyUp += new System.Windows.Input.KeyEventHandler(this.tbSpeeds_KeyUp);
            
            #line default
            #line hidden
            
            #line 558 "..\..\SingleSolution.xaml"
            this.tbSDriveN.LostFocus += new System.Windows.RoutedEventHandler(this.tbSDriven_LostFocus);
            
            #line default
            #line hidden
            return;
            case 130:
            this.textBlock5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 131:
            this.textBlock6 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 132:
            this.btnSDriveN = ((System.Windows.Controls.Button)(target));
            return;
            case 133:
            this.cmbDriveR = ((System.Windows.Controls.ComboBox)(target));
            
            #line 577 "..\..\SingleSolution.xaml"
            this.cmbDriveR.KeyUp += new System.Windows.Input.KeyEventHandler(this.cmbs_KeyUp);
            
            #line default
            #line hidden
            
            #line 580 "..\..\SingleSolution.xaml"
            this.cmbDriveR.DropDownClosed += new System.EventHandler(this.cmbDriveR_DropDownClosed);
            
            #line default
            #line hidden
            
            #line 594 "..\..\SingleSolution.xaml"
            this.cmbDriveR.LostFocus += new System.Windows.RoutedEventHandler(this.cmbDriveR_LostFocus);
            
            #line default
            #line hidden
            return;
            case 134:
            this.textBlockDriveR = ((System.Windows.Controls.TextBlock)(target));
            
            #line 600 "..\..\SingleSolution.xaml"
            this.textBlockDriveR.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.textBlockDriveR_MouseUp);
            
            #line default
            #line hidden
            return;
            case 135:
            this.cmbDriveN = ((System.Windows.Controls.ComboBox)(target));
            
            #line 619 "..\..\SingleSolution.xaml"
            this.cmbDriveN.KeyUp += new System.Windows.Input.KeyEventHandler(this.cmbs_KeyUp);
            
            #line default
            #line hidden
            
            #line 622 "..\..\SingleSolution.xaml"
            this.cmbDriveN.DropDownClosed += new System.EventHandler(this.cmbDriveN_DropDownClosed);
            
            #line default
            #line hidden
            
            #line 634 "..\..\SingleSolution.xaml"
            this.cmbDriveN.LostFocus += new System.Windows.RoutedEventHandler(this.cmbDriveN_LostFocus);
            
            #line default
            #line hidden
            return;
            case 136:
            this.textBlockDriveN = ((System.Windows.Controls.TextBlock)(target));
            
            #line 640 "..\..\SingleSolution.xaml"
            this.textBlockDriveN.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.textBlockDriveN_MouseUp);
            
            #line default
            #line hidden
            return;
            case 137:
            this.rectangle3 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 138:
            this.label19 = ((System.Windows.Controls.Label)(target));
            return;
            case 139:
            this.tbCD = ((System.Windows.Controls.TextBox)(target));
            
            #line 656 "..\..\SingleSolution.xaml"
            this.tbCD.KeyUp += new System.Windows.Input.KeyEventHandler(this.tbCD_KeyUp);
            
            #line default
            #line hidden
            
            #line 660 "..\..\SingleSolution.xaml"
            this.tbCD.LostFocus += new System.Windows.RoutedEventHandler(this.tbCD_LostFocus);
            
            #line default
            #line hidden
            return;
            case 140:
            this.btnDriveR = ((System.Windows.Controls.Button)(target));
            return;
            case 141:
            this.btnDriveN = ((System.Windows.Controls.Button)(target));
            return;
            case 142:
            this.textBlock9 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 143:
            this.btnCD = ((System.Windows.Controls.Button)(target));
            return;
            case 144:
            this.tbNoLinksCD = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 145:
            this.textBlockCL = ((System.Windows.Controls.TextBlock)(target));
            
            #line 676 "..\..\SingleSolution.xaml"
            this.textBlockCL.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.textBlockCL_MouseUp);
            
            #line default
            #line hidden
            return;
            case 146:
            this.cmbCL = ((System.Windows.Controls.ComboBox)(target));
            
            #line 679 "..\..\SingleSolution.xaml"
            this.cmbCL.KeyUp += new System.Windows.Input.KeyEventHandler(this.cmbCL_KeyUp);
            
            #line default
            #line hidden
            
            #line 683 "..\..\SingleSolution.xaml"
            this.cmbCL.LostFocus += new System.Windows.RoutedEventHandler(this.cmbCL_LostFocus);
            
            #line default
            #line hidden
            
            #line 685 "..\..\SingleSolution.xaml"
            this.cmbCL.DropDownClosed += new System.EventHandler(this.cmbCL_DropDownClosed);
            
            #line default
            #line hidden
            return;
            case 147:
            this.btnCL = ((System.Windows.Controls.Button)(target));
            return;
            case 148:
            this.tbNoLinksLength = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 149:
            this.textBlock11 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 150:
            this.cmbNS = ((System.Windows.Controls.ComboBox)(target));
            
            #line 704 "..\..\SingleSolution.xaml"
            this.cmbNS.DropDownClosed += new System.EventHandler(this.cmbNS_DropDownClosed);
            
            #line default
            #line hidden
            
            #line 711 "..\..\SingleSolution.xaml"
            this.cmbNS.LostFocus += new System.Windows.RoutedEventHandler(this.cmbNS_LostFocus);
            
            #line default
            #line hidden
            return;
            case 151:
            this.rectangle13 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 152:
            this.label119 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 153:
            this.textBlock19 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 154:
            this.tbTemp = ((System.Windows.Controls.TextBox)(target));
            
            #line 744 "..\..\SingleSolution.xaml"
            this.tbTemp.LostFocus += new System.Windows.RoutedEventHandler(this.tbTemp_LostFocus);
            
            #line default
            #line hidden
            return;
            case 155:
            this.rectangle113 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 156:
            this.label120 = ((System.Windows.Controls.Label)(target));
            return;
            case 157:
            this.textBlock13 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 158:
            this.tbShaftDriver = ((System.Windows.Controls.TextBox)(target));
            return;
            case 159:
            this.textBlock14 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 160:
            this.tbShaftDriven = ((System.Windows.Controls.TextBox)(target));
            return;
            case 161:
            this.lblInputChainType = ((System.Windows.Controls.Label)(target));
            return;
            case 162:
            this.gridDrwInput = ((System.Windows.Controls.Grid)(target));
            return;
            case 163:
            this.tabItem3 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 164:
            this.grid5 = ((System.Windows.Controls.Grid)(target));
            return;
            case 165:
            this.btnNext3 = ((System.Windows.Controls.Button)(target));
            
            #line 813 "..\..\SingleSolution.xaml"
            this.btnNext3.Click += new System.Windows.RoutedEventHandler(this.btnNext3_Click);
            
            #line default
            #line hidden
            return;
            case 166:
            this.btnBack3 = ((System.Windows.Controls.Button)(target));
            
            #line 820 "..\..\SingleSolution.xaml"
            this.btnBack3.Click += new System.Windows.RoutedEventHandler(this.btnBack3_Click);
            
            #line default
            #line hidden
            return;
            case 167:
            this.dgListOfResults = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 168:
            this.btnCalculate = ((System.Windows.Controls.Button)(target));
            
            #line 841 "..\..\SingleSolution.xaml"
            this.btnCalculate.Click += new System.Windows.RoutedEventHandler(this.btnCalculate_Click);
            
            #line default
            #line hidden
            return;
            case 169:
            this.tabItem4 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 170:
            this.grid8 = ((System.Windows.Controls.Grid)(target));
            return;
            case 171:
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 172:
            this.grdDetails = ((System.Windows.Controls.Grid)(target));
            return;
            case 173:
            this.btnBack4 = ((System.Windows.Controls.Button)(target));
            this.btnBack4.Click += new System.Windows.RoutedEventHandler(this.btnBack4_Click);
            return;
            case 174:
            this.gridDrw = ((System.Windows.Controls.Grid)(target));
            return;
            case 175:
            this.btnPdfSingle = ((System.Windows.Controls.Button)(target));
            
            #line 873 "..\..\SingleSolution.xaml"
            this.btnPdfSingle.Click += new System.Windows.RoutedEventHandler(this.btnPdfSingle_Click);
            
            #line default
            #line hidden
            return;
            case 176:
            this.grid1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 177:
            this.label11 = ((System.Windows.Controls.Label)(target));
            return;
            case 178:
            this.grid9 = ((System.Windows.Controls.Grid)(target));
            return;
            case 179:
            this.img0 = ((System.Windows.Controls.Image)(target));
            return;
            case 180:
            this.img1 = ((System.Windows.Controls.Image)(target));
            return;
            case 181:
            this.img01 = ((System.Windows.Controls.Image)(target));
            return;
            case 182:
            
            #line 920 "..\..\SingleSolution.xaml"
            ((System.Windows.Controls.Label)(target)).MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.lbl1_MouseUp);
            
            #line default
            #line hidden
            return;
            case 183:
            this.lbl1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 184:
            this.img2 = ((System.Windows.Controls.Image)(target));
            return;
            case 185:
            this.img02 = ((System.Windows.Controls.Image)(target));
            return;
            case 186:
            this.img4 = ((System.Windows.Controls.Image)(target));
            return;
            case 187:
            this.img04 = ((System.Windows.Controls.Image)(target));
            return;
            case 188:
            this.lbl2 = ((System.Windows.Controls.Label)(target));
            
            #line 994 "..\..\SingleSolution.xaml"
            this.lbl2.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.lbl2_MouseUp);
            
            #line default
            #line hidden
            return;
            case 189:
            this.lbl4 = ((System.Windows.Controls.Label)(target));
            
            #line 1006 "..\..\SingleSolution.xaml"
            this.lbl4.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.lbl4_MouseUp);
            
            #line default
            #line hidden
            return;
            case 190:
            this.img3 = ((System.Windows.Controls.Image)(target));
            return;
            case 191:
            this.img03 = ((System.Windows.Controls.Image)(target));
            return;
            case 192:
            this.lbl3 = ((System.Windows.Controls.Label)(target));
            
            #line 1030 "..\..\SingleSolution.xaml"
            this.lbl3.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.lbl3_MouseUp);
            
            #line default
            #line hidden
            return;
            case 193:
            this.btnHelp = ((System.Windows.Controls.Button)(target));
            
            #line 1051 "..\..\SingleSolution.xaml"
            this.btnHelp.Click += new System.Windows.RoutedEventHandler(this.btnHelp_Click);
            
            #line default
            #line hidden
            return;
            case 194:
            this.label12 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 195:
            this.lblLang = ((System.Windows.Controls.Label)(target));
            return;
            case 196:
            this.imgHome = ((System.Windows.Controls.Image)(target));
            
            #line 1086 "..\..\SingleSolution.xaml"
            this.imgHome.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.imgHome_MouseUp);
            
            #line default
            #line hidden
            return;
            case 197:
            this.btnOpen = ((System.Windows.Controls.Button)(target));
            
            #line 1021 "..\..\SingleSolution.xaml"
            this.btnOpen.Click += new System.Windows.RoutedEventHandler(this.btnOpen_Click);
            
            #line default
            #line hidden
            return;
            case 198:
            this.btnSave = ((System.Windows.Controls.Button)(target));
            
            #line 1027 "..\..\SingleSolution.xaml"
            this.btnSave.Click += new System.Windows.RoutedEventHandler(this.btnSave_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
